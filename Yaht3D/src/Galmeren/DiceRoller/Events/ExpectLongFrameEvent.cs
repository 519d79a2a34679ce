/*
 * A Prism pub-sub event whose payload is a single int value.
 */
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class ExpectLongFrameEvent : PubSubEvent<int> { }
}
