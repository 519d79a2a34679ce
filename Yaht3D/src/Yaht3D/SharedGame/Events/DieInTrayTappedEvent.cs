using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Tapping a die in the tray will push a message with the die name.
/// </summary>
public class DieInTrayTappedEvent : PubSubEvent<string>
{
}
