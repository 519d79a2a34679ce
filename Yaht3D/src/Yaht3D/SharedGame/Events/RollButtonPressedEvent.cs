/*
 * Prism pub/sub event type that delivers an int payload to subscribers.
 */
using Prism.Events;

namespace Yaht3D.SharedGame.Events;

public class RollButtonPressedEvent : PubSubEvent<int>
{
}
