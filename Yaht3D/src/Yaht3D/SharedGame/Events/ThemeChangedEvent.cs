using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Fires once the theme has been changed. 
/// </summary>
public class ThemeChangedEvent : PubSubEvent<int>
{
}
