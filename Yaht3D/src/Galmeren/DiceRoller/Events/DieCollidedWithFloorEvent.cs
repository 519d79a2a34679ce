/*
 * A Prism pub-sub event whose argument object carries only an impact force, set once in the
 * constructor and read-only afterwards.
 */
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class DieCollidedWithFloorEvent : PubSubEvent<DieCollidedWithFloorEventArgs> { }

    public class DieCollidedWithFloorEventArgs
    {
        public DieCollidedWithFloorEventArgs(float impactForce)
        {
            ImpactForce = impactForce;
        }

        public float ImpactForce { get; }
    }
}
