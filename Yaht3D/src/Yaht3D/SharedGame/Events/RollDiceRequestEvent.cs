using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Fired to request the roll dice process begin.
/// </summary>
public class RollDiceRequestEvent : PubSubEvent<int>
{
}
