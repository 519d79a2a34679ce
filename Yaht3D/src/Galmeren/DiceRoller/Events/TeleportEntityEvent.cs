/*
 * A Prism pub-sub event whose arguments carry an Entity and a target XNA Vector3 position, both
 * settable.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class TeleportEntityEvent : PubSubEvent<TeleportEntityEventArgs> { }

    public class TeleportEntityEventArgs
    {
        public Entity Entity { get; set; }
        public Vector3 TeleportTo { get; set; }
    }
}
