using Prism.Events;
using Yaht3D.SharedGame.Services.Themes;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// Fired before theme change occurs.
/// </summary>
public class ThemeChangingEvent : PubSubEvent<ThemeType>
{
}
