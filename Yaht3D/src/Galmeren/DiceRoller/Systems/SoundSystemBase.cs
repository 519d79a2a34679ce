/*
 * Gives sound systems their own SoundEffectsPool, which each subclass instance creates, and passes
 * registration and playback through to it. The name used to play an effect must match the name
 * used to register it. Initialize and Update do nothing, so subclasses supply their own event
 * wiring.
 */
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.SoundEffects;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Prism.Events;

namespace Galmeren.DiceRoller.Systems
{
    public class SoundSystemBase : DiceRollerESystem
    {
        private readonly SoundEffectsPool soundPool;

        public SoundSystemBase(DiceRollerEntityManager entityManager) : base(entityManager)
        {
            soundPool = new SoundEffectsPool();
        }

        protected void RegisterSoundEffect(string name, SoundEffect soundEffect, int maxInstances) => soundPool.RegisterSoundEffect(name, soundEffect, maxInstances);

        protected void PlaySoundEffect(string name, float volume, float pitch, float pan) => soundPool.PlaySoundEffect(name, volume, pitch, pan);

        public override void Initialize()
        {
        }

        public override void Update(GameTime gameTime)
        {

        }
    }
}
