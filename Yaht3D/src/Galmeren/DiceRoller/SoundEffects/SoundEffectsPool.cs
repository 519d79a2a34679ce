using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Galmeren.DiceRoller.SoundEffects;

/// <summary>
/// This pool fixes an issue with MonoGame's internal SoundEffectInstancePool class, which can get into a state of failing to
/// play sound effects due to reaching the maximum number of instances hard limit.
/// See: https://github.com/MonoGame/MonoGame/issues/9255
/// </summary>
public class SoundEffectsPool
{
    private readonly IDictionary<string, SoundEffectPoolEntry> soundEffectPool;

    public SoundEffectsPool()
    {
        soundEffectPool = new Dictionary<string, SoundEffectPoolEntry>();
    }   

    public void RegisterSoundEffect(string name, SoundEffect soundEffect, int maxInstances)
    {
        soundEffectPool[name] = new SoundEffectPoolEntry(soundEffect, maxInstances);
    }
    
    public void PlaySoundEffect(string name, float volume, float pitch, float pan)
    {
        soundEffectPool[name].Play(volume, pitch, pan);
    }
}
