using Prism.Events;

namespace Yaht3D.SharedGame.Events
{
    /// <summary>
    /// Fired when purchases are successfully restored.
    /// </summary>
    public class PurchasesRestoredEvent : PubSubEvent<int>
    {
    }
}
