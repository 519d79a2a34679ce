// Stand-in for Prism.Events (the Prism library's event aggregator), with only the members the game calls.
// One event instance per event type per aggregator; delivery is synchronous, on the publisher's thread, in
// subscription order; subscribers are held strongly and removed by delegate equality.
namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }

            return new SubscriptionToken();
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(action);
            }
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber(payload);
            }
        }
    }
}
