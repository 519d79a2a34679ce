/*
 * A Prism pub-sub event whose argument object carries only an impact force, set once in the
 * constructor and read-only afterwards.
 */
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class DieCollidedWithDieEvent : PubSubEvent<DieCollidedWithDieEventArgs> { }

    public class DieCollidedWithDieEventArgs
    {
        public DieCollidedWithDieEventArgs(float impactForce)
        {
            ImpactForce = impactForce;
        }

        public float ImpactForce { get; }
    }
}
