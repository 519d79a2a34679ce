/*
 * A Prism pub-sub event whose arguments carry a list of die entities and a first-roll flag, both
 * settable.
 */
using Galmeren.EntityComponentSystem;
using Prism.Events;
using System.Collections.Generic;

namespace Galmeren.DiceRoller.Events
{
    public class RollGhostDiceEvent : PubSubEvent<RollGhostDiceEventArgs> { }

    public class RollGhostDiceEventArgs
    {
        public List<Entity> DieEntities { get; set; }
        public bool IsFirstRoll { get; set; }
    }
}
