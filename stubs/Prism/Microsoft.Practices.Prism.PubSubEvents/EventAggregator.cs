// Stand-in for Prism 5 (Microsoft.Practices.Prism.PubSubEvents): written from the suite's callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>Holds one event instance per event type; UI-thread subscribers are called on the context it was created on.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase e))
                {
                    e = new TEventType { SynchronizationContext = syncContext };
                    events[typeof(TEventType)] = e;
                }
                return (TEventType)e;
            }
        }
    }

    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>Names one subscription; disposing it unsubscribes.</summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid token = Guid.NewGuid();
        private Action<SubscriptionToken> unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            unsubscribe = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && token == other.token;
        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);
        public override int GetHashCode() => token.GetHashCode();

        public void Dispose()
        {
            var a = unsubscribe;
            unsubscribe = null;
            a?.Invoke(this);
        }
    }
}
