/*
 * A Prism pub-sub event whose payload is a single Entity.
 */
using Galmeren.EntityComponentSystem;
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class DieSelectedEvent : PubSubEvent<Entity> { }
}
