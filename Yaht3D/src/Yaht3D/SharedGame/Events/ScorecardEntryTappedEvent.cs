/*
 * Prism pub/sub event whose payload object wraps a single ScorecardEntry string.
 */
using Prism.Events;

namespace Yaht3D.SharedGame.Events;

public class ScorecardEntryTappedEvent : PubSubEvent<ScorecardEntryTappedEventArgs>
{
}

public class ScorecardEntryTappedEventArgs
{
    public string ScorecardEntry { get; set; }
}
