/*
 * Keeps a bounded set of instances of one sound effect. Play reuses any instance that is not
 * currently playing and creates a new one only while fewer than the maximum exist; otherwise the
 * request is dropped silently. With a maximum of 3, the first three overlapping plays create
 * instances and a fourth, while all three still play, makes no sound; a maximum of 0 never plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace Galmeren.DiceRoller.SoundEffects;

public class SoundEffectPoolEntry
{
    private readonly SoundEffect soundEffect;
    private readonly List<SoundEffectInstance> soundEffectInstances;
    private readonly int maxInstanceCount;
    
    public SoundEffectPoolEntry(SoundEffect soundEffect, int maxInstanceCount)
    {
        this.soundEffect = soundEffect;
        this.maxInstanceCount = maxInstanceCount;
        soundEffectInstances = new List<SoundEffectInstance>(maxInstanceCount);
    }

    public void Play(float volume, float pitch, float pan)
    {
        var instance = GetNextAvailableSoundEffectInstance();

        if (instance is not null)
        {
            instance.Stop();
            instance.Volume = volume;
            instance.Pitch = pitch;
            instance.Pan = pan;


            // If the platform refuses to play, the exception is swallowed and that sound is simply
            // skipped.
            try
            {
                instance.Play();
            }
            catch (InstancePlayLimitException)
            {
            }
        }
    }

    private SoundEffectInstance GetNextAvailableSoundEffectInstance()
    {
        var instance = soundEffectInstances.FirstOrDefault(x => x.State != SoundState.Playing);

        if (instance is null && soundEffectInstances.Count < maxInstanceCount)
        {
            instance = soundEffect.CreateInstance();
            soundEffectInstances.Add(instance);
        }

        return instance;
    }
}
