/*
 * Loads a fixed set of sound effects once and plays them by name when sound effects are turned on
 * in settings. Each name has a single SoundEffectInstance with its own volume, so a sound that is
 * already playing is not started again over itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Yaht3D.SharedGame.Services
{
    public class SoundEffectsService : ISoundEffectsService
    {
        private readonly ISettingsService _settingsService;
        private readonly Dictionary<SoundEffectName, SoundEffectInstance> _soundEffectInstances = new Dictionary<SoundEffectName, SoundEffectInstance>();
        private readonly List<SoundEffect> _soundEffects = new List<SoundEffect>();

        public SoundEffectsService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Must run before PlaySoundEffect, which otherwise throws KeyNotFoundException; calling it
        /// twice throws ArgumentException on the duplicate keys.
        /// </summary>
        public void Initialise(ContentManager content)
        {
            RegisterSoundEffectInstance(content, SoundEffectName.ScreenTransition, "Sounds/ButtonClick", 0.2f);
            RegisterSoundEffectInstance(content, SoundEffectName.Selector, "Sounds/Selector SFX", 0.3f);
            RegisterSoundEffectInstance(content, SoundEffectName.GameComplete, "Sounds/Game Complete SFX", 0.3f);
            RegisterSoundEffectInstance(content, SoundEffectName.Achievement, "Sounds/Yacht Achievment SFX", 0.4f);
            RegisterSoundEffectInstance(content, SoundEffectName.Forfeit, "Sounds/Forfeit SFX", 1f);
        }

        private void RegisterSoundEffectInstance(ContentManager content, SoundEffectName name, string assetName, float volume)
        {
            var soundEffect = content.Load<SoundEffect>(assetName);
            var soundEffectInstance = soundEffect.CreateInstance();
            // Volume is set once here, so each effect always plays at its registered level.
            soundEffectInstance.Volume = volume;
            
            _soundEffects.Add(soundEffect);
            _soundEffectInstances.Add(name, soundEffectInstance);
        }

        public void PlaySoundEffect(SoundEffectName soundEffectName)
        {
            PlaySoundEffect(_soundEffectInstances[soundEffectName]);
        }

        [Obsolete]
        private void PlaySoundEffect(SoundEffect soundEffect)
        {
            if (_settingsService.IsSoundEffectsOn)
            {
                // Plays a separate copy of the effect at volume 0.2, with no pitch or pan change,
                // each time it is called.
                soundEffect?.Play(0.2f, 0f, 0);
            }
        }
        
        private void PlaySoundEffect(SoundEffectInstance soundEffectInstance)
        {
            if (_settingsService.IsSoundEffectsOn)
            {
                // The property pattern also rejects null, and skipping a playing instance means
                // quick repeats are dropped instead of overlapping.
                if (soundEffectInstance is { State: not SoundState.Playing })
                {
                    soundEffectInstance.Play();
                }
            }
        }
    }
}
