using Prism.Events;

namespace Yaht3D.SharedGame.Events;

/// <summary>
/// When a scorecard entry is tapped this is fired to select a score.
/// </summary>
public class SelectScoreRequestEvent : PubSubEvent<string>
{
}
