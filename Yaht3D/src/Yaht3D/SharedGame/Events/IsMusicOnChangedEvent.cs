using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Fires when IsMusicOn property changes.
/// </summary>
internal class IsMusicOnChangedEvent : PubSubEvent<bool>
{
}
