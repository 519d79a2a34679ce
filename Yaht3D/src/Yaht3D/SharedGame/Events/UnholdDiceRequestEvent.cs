using Prism.Events;

namespace Yaht3D.SharedGame.Events
{
    /// <summary>
    /// When a die is tapped this is fired to Un-Hold a die.
    /// </summary>
    public class UnholdDiceRequestEvent : PubSubEvent<string>
    {
            
    }
}
