/*
 * A Prism pub-sub event with an Entity payload, visible only inside its own assembly.
 */
using Galmeren.EntityComponentSystem;
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    internal class RemoveItemFromSpaceEvent : PubSubEvent<Entity> { }
}
