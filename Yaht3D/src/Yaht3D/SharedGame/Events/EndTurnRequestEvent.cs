using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Fired to request the end of the current turn.
/// </summary>
public class EndTurnRequestEvent : PubSubEvent<int>
{
}
