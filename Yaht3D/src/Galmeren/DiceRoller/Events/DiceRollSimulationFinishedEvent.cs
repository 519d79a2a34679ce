/*
 * A Prism pub-sub event whose payload is a single int value.
 */
using Microsoft.Xna.Framework;
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class DiceRollSimulationFinishedEvent : PubSubEvent<int> { }
}
