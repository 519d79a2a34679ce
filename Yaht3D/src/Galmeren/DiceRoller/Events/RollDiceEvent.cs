/*
 * A Prism pub-sub event whose payload is a list of Entity objects.
 */
using Galmeren.EntityComponentSystem;
using Prism.Events;
using System.Collections.Generic;

namespace Galmeren.DiceRoller.Events
{
    public class RollDiceEvent : PubSubEvent<List<Entity>> { }
}
