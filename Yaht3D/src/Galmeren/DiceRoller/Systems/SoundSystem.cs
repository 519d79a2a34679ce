/*
 * Turns die collision and tray transition events into pooled sound effects, scaled by impact
 * strength and muted entirely while IsSoundEffectsOn is false. RegisterSoundEffects must supply
 * the three effects under the names that the handlers later play. Each effect is registered with a
 * limit of three instances.
 */
using System;
using Galmeren.DiceRoller.Events;
using Galmeren.EntityComponentSystem;
using Prism.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Galmeren.DiceRoller.Systems
{
    public class SoundSystem : SoundSystemBase
    {
        private readonly Random random;

        private readonly IEventAggregator eventAggregator;

        public SoundSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager)
        {
            this.eventAggregator = eventAggregator;
            random = new Random();
        }

        /// <summary>
        /// Checked on every event, so toggling it takes effect on the next sound.
        /// </summary>
        public bool IsSoundEffectsOn { get; set; }

        public void RegisterSoundEffects(SoundEffect dieCollidedWithDie, SoundEffect dieCollidedWithFloor, SoundEffect diceTrayTransition)
        {
            RegisterSoundEffect("dieCollidedWithDie", dieCollidedWithDie, 3);
            RegisterSoundEffect("dieCollidedWithFloor", dieCollidedWithFloor, 3);
            RegisterSoundEffect("diceTrayTransition", diceTrayTransition, 3);
        }

        public override void Initialize()
        {
            eventAggregator.GetEvent<DieCollidedWithDieEvent>().Subscribe(OnDieCollidedWithDie);
            eventAggregator.GetEvent<DieCollidedWithFloorEvent>().Subscribe(OnDieCollidedWithFloor);
            eventAggregator.GetEvent<DiceTrayTransitionEvent>().Subscribe(OnDiceTrayTransition);
        }

        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Only impacts above 0.5 are heard. Volume is 0.2 × force, capped at 0.8. Pitch is 0.4 ×
        /// force, capped at 1.5, minus 0.5, so it falls between -0.3 and 1.0. Example: force 2
        /// gives volume 0.4 and pitch 0.3, while force 5 gives volume 0.8 and pitch 1.0.
        /// </summary>
        private void OnDieCollidedWithFloor(DieCollidedWithFloorEventArgs args)
        {
            if (IsSoundEffectsOn)
            {
                if (args.ImpactForce > 0.5)
                {
                    float volume = Math.Min(0.8f, args.ImpactForce * 0.2f);
                    float pitch = Math.Min(args.ImpactForce * 0.4f, 1.5f) - 0.5f;
                    PlaySoundEffect("dieCollidedWithFloor", volume, pitch, 0f);
                }
            }
        }

        /// <summary>
        /// NaN impacts are skipped. Pitch is random in (-0.1, 0.3], so repeated hits sound
        /// different. Volume is 0.3 × force, capped at 1; for example, force 2 gives 0.6.
        /// </summary>
        private void OnDieCollidedWithDie(DieCollidedWithDieEventArgs args)
        {
            if (IsSoundEffectsOn)
            {
                if (!double.IsNaN(args.ImpactForce))
                {
                    float pitch = 0.3f - Convert.ToSingle(random.NextDouble()) * 0.4f;
                    float volume = Math.Min(1f, args.ImpactForce * 0.3f);
                    PlaySoundEffect("dieCollidedWithDie", volume, pitch, 0f);
                }
            }
        }

        /// <summary>
        /// A fixed, quiet sound with no pitch shift or pan.
        /// </summary>
        private void OnDiceTrayTransition(Entity obj)
        {
            if (IsSoundEffectsOn)
            {
                PlaySoundEffect("diceTrayTransition", 0.3f, 0f, 0f);
            }
        }
    }
}
