// Stand-in for Prism 5 (Microsoft.Practices.Prism.PubSubEvents): written from the suite's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    /// <summary>A delegate held strongly, or weakly through its target (the subscriber may then be collected).</summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate strong;
        private readonly WeakReference target;
        private readonly MethodInfo method;
        private readonly Type type;

        public DelegateReference(Delegate d, bool keepAlive)
        {
            if (keepAlive || d.Target == null) { strong = d; return; }
            target = new WeakReference(d.Target);
            method = d.Method;
            type = d.GetType();
        }

        public Delegate Target
        {
            get
            {
                if (strong != null) return strong;
                object t = target.Target;
                return t == null ? null : Delegate.CreateDelegate(type, t, method);
            }
        }

        public bool Is(Delegate d) => strong != null ? strong.Equals(d) : (target.Target == d.Target && method == d.Method);
    }

    internal sealed class Subscription
    {
        public SubscriptionToken Token;
        public DelegateReference Action;
        public DelegateReference Filter;
        public ThreadOption Thread;
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken Add(Delegate action, ThreadOption thread, bool keepAlive, Delegate filter)
        {
            var s = new Subscription
            {
                Token = new SubscriptionToken(Unsubscribe),
                Action = new DelegateReference(action, keepAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepAlive),
                Thread = thread
            };
            lock (subscriptions) subscriptions.Add(s);
            return s.Token;
        }

        /// <summary>Calls each live subscriber whose filter takes the arguments, on the thread it asked for; drops collected ones.</summary>
        internal void Fire(object[] args)
        {
            List<Subscription> list;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Action.Target == null || (s.Filter != null && s.Filter.Target == null));
                list = subscriptions.ToList();
            }
            foreach (var s in list)
            {
                Delegate action = s.Action.Target;
                Delegate filter = s.Filter?.Target;
                if (action == null || (s.Filter != null && filter == null)) continue;
                if (filter != null && !(bool)filter.DynamicInvoke(args)) continue;
                switch (s.Thread)
                {
                    // With no SynchronizationContext, a UIThread subscriber runs on the publisher
                    // thread here. Prism 5 instead refuses such a subscription when it is made,
                    // throwing InvalidOperationException.
                    case ThreadOption.UIThread when SynchronizationContext != null:
                        SynchronizationContext.Post(_ => Invoke(action, args), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        // As Prism's own task: a subscriber's exception stays on the pool and does not end the program.
                        ThreadPool.QueueUserWorkItem(_ => { try { Invoke(action, args); } catch (Exception) { } });
                        break;
                    default:
                        Invoke(action, args);
                        break;
                }
            }
        }

        private static void Invoke(Delegate action, object[] args)
        {
            try { action.DynamicInvoke(args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal void Remove(Delegate action)
        {
            lock (subscriptions)
            {
                var s = subscriptions.FirstOrDefault(x => x.Action.Is(action));
                if (s != null) subscriptions.Remove(s);
            }
        }

        internal bool Has(Delegate action)
        {
            lock (subscriptions) return subscriptions.Any(x => x.Action.Is(action));
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (subscriptions) return subscriptions.Any(s => s.Token.Equals(token));
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            return Add(action, threadOption, keepSubscriberReferenceAlive, filter);
        }

        public virtual void Publish(TPayload payload) => Fire(new object[] { payload });

        public virtual void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);

        public virtual bool Contains(Action<TPayload> subscriber) => Has(subscriber);
    }
}
