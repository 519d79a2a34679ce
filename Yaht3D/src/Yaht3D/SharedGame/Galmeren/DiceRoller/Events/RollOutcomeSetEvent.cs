/*
 * Prism pub/sub event whose subscribers receive a single int payload.
 */
using Prism.Events;

namespace Yaht3D.SharedGame.Galmeren.DiceRoller.Events;

public class RollOutcomeSetEvent : PubSubEvent<int>
{
}
