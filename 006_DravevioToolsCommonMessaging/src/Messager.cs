using System;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Dravevio.Tools.Common.Messaging
{
    /// <summary>
    /// The Messager Service
    /// </summary>
    public class Messager
    {
        /// <summary>
        /// EventAggregator for Microsoft Prism 5.0
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Singleton of <see cref="Messager"/>
        /// </summary>
        private static Messager instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="Messager"/> class.
        /// </summary>
        private Messager()
        {
            // The aggregator takes the synchronization context of the thread that builds it, so
            // the first call to Instance decides which thread counts as the UI thread.
            this.eventAggregator = new EventAggregator();
        }

        /// <summary>
        /// Gets the single instance of the <see cref="Messager"/>
        /// </summary>
        /// <value>The instance.</value>
        public static Messager Instance
        {
            get
            {
                // The instance is created on first use and then reused, so every caller shares one
                // set of subscriptions.
                if (instance == null)
                {
                    instance = new Messager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Subscribes the specified action.
        /// </summary>
        /// <typeparam name="TPayload">The type of the payload.</typeparam>
        /// <param name="action">The action.</param>
        public void Subscribe<TPayload>(Action<TPayload> action)
        {
            // Each payload type maps to its own event, so only subscribers of exactly this
            // TPayload receive it.
            var eventMessage = this.eventAggregator.GetEvent<Message<TPayload>>();
            // With no captured context a UI-thread subscription cannot marshal and Prism rejects
            // it, so delivery falls back to the publisher's thread.
            if (eventMessage.SynchronizationContext == null)
            {
                eventMessage.Subscribe(action);
            }
            else
            {
                // Delivery is posted through the captured context, so the handler runs on the UI
                // thread whichever thread publishes.
                eventMessage.Subscribe(action, ThreadOption.UIThread);
            }
        }

        /// <summary>
        /// Subscribes on background thread.
        /// </summary>
        /// <typeparam name="TPayload">The type of the payload.</typeparam>
        /// <param name="action">The action.</param>
        public void SubscribeBackgroundThread<TPayload>(Action<TPayload> action)
        {
            // The handler runs on a thread-pool thread, so it must not touch UI objects directly.
            this.eventAggregator.GetEvent<Message<TPayload>>().Subscribe(action, ThreadOption.BackgroundThread);
        }

        /// <summary>
        /// Unsubscribes the specified action.
        /// </summary>
        /// <typeparam name="TPayload">The type of the payload.</typeparam>
        /// <param name="action">The action.</param>
        public void Unsubscribe<TPayload>(Action<TPayload> action)
        {
            // This must be the same delegate instance that was subscribed, or nothing is removed.
            this.eventAggregator.GetEvent<Message<TPayload>>().Unsubscribe(action);
        }

        /// <summary>
        /// Publishes the specified message payload.
        /// </summary>
        /// <typeparam name="TPayload">The type of the payload.</typeparam>
        /// <param name="messagePayload">The message payload.</param>
        public void Publish<TPayload>(TPayload messagePayload)
        {
            this.eventAggregator.GetEvent<Message<TPayload>>().Publish(messagePayload);
        }

        /// <summary>
        /// Publishes the specified message.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        public void Publish<TMessage>()
        {
            // Sends default(TMessage), which is null for reference types, so handlers must accept
            // an empty payload.
            this.eventAggregator.GetEvent<Message<TMessage>>().Publish(default(TMessage));
        }

        /// <summary>
        /// Publish the specified message payload asynchronously
        /// </summary>
        /// <typeparam name="TPayload">The type of the payload.</typeparam>
        /// <param name="messagePayload">The message payload.</param>
        public void PublishAsync<TPayload>(TPayload messagePayload)
        {
            // Returns at once and the task is not kept, so handler exceptions are not reported
            // back to the caller.
            Task.Factory.StartNew(() => this.eventAggregator.GetEvent<Message<TPayload>>().Publish(messagePayload));
        }

        /// <summary>
        /// Publishes the specified message asynchronous.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        public void PublishAsync<TMessage>()
        {
            Task.Factory.StartNew(() => this.eventAggregator.GetEvent<Message<TMessage>>().Publish(default(TMessage)));
        }
    }
}
