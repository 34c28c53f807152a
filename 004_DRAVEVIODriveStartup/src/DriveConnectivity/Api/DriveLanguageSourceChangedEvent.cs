using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// Event argument for the <see cref="DriveLanguageSourceChangedEvent"/>.
    /// </summary>
    public class DriveLanguageSourceChangedEventArgument
    {
        #region C`tor

        /// <summary>
        /// Initializes new instance for the <see cref="DriveLanguageSourceChangedEventArgument"/> class.
        /// </summary>
        /// <param name="driveLangaugeSource">Access to drive language source.</param>
        public DriveLanguageSourceChangedEventArgument(IDriveLanguageSource driveLangaugeSource)
        {
            DriveLangaugeSource = driveLangaugeSource;
        }

        #endregion

        /// <summary>
        /// Gets drive language source.
        /// </summary>
        public virtual IDriveLanguageSource DriveLangaugeSource { get; private set; }
    }

    /// <summary>
    /// Event published when drive language source changed.
    /// </summary>
    public class DriveLanguageSourceChangedEvent : PubSubEvent<DriveLanguageSourceChangedEventArgument>
    {
        #region Fields

        /// <summary>
        /// Starting with an empty delegate means the field is never null, so Publish can invoke it
        /// without a null check even when nobody has subscribed.
        /// </summary>
        private EventHandler m_Occured = delegate { };

        #endregion

        #region Events

        #region Occured

        /// <summary>
        /// Routes the notification if anybody subscribed on the event.
        /// </summary>
        public virtual event EventHandler Occured
        {
            add
            {
                EventHandler previous;
                EventHandler tmp;
                do
                {
                    // Lock-free update: a new combined delegate is built from a snapshot, and
                    // CompareExchange stores it only if the field still holds that snapshot. If
                    // another thread changed it meanwhile, the loop retries, so no concurrent
                    // subscription is lost.
                    previous = m_Occured;
                    tmp = (EventHandler)Delegate.Combine(previous, value);
                } while (previous != System.Threading.Interlocked.CompareExchange(ref m_Occured, tmp, previous));
            }

            remove
            {
                EventHandler previous;
                EventHandler tmp;
                do
                {
                    // Same compare-and-retry as in add. Delegate.Remove leaves the list unchanged
                    // if the handler was never added.
                    previous = m_Occured;
                    tmp = (EventHandler)Delegate.Remove(previous, value);
                } while (previous != System.Threading.Interlocked.CompareExchange(ref m_Occured, tmp, previous));
            }
        }

        #endregion

        #endregion

        #region Implemented Interfaces

        #region PubSubEvent

        /// <summary>
        /// Route the payload to all event subscribers. If listening to the UI thread, make sure to
        /// publish events on the UI thread. The <see cref="PubSubEvent{TPayload}"/> has a special overload
        /// of the Publish method to ensure success on executing on the UI thread.
        /// </summary>
        /// <param name="payload">Message to pass to all listeners.</param>
        public override void Publish(DriveLanguageSourceChangedEventArgument payload)
        {
            // Prism subscribers are notified first and Occured handlers afterwards, both on the
            // publishing thread of this override. An exception from a Prism subscriber stops the
            // Occured handlers from running.
            base.Publish(payload);

            // Occured carries no payload, so handlers only learn that a change happened. They must
            // read the new source elsewhere.
            m_Occured(this, EventArgs.Empty);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Event published when draive`s working language was changed.
    /// </summary>
    public class DriveWorkingLanguageChangedEvent : PubSubEvent<DriveLanguageChangedEventArgument>
    {
        #region Fields

        /// <summary>
        /// This is the same never-null empty-delegate start as in DriveLanguageSourceChangedEvent,
        /// and it keeps the unguarded call in Publish valid.
        /// </summary>
        private EventHandler m_Occured = delegate { };

        #endregion

        #region Events

        #region Occured

        /// <summary>
        /// Routes the notification if anybody subscribed on the event.
        /// </summary>
        public virtual event EventHandler Occured
        {
            add
            {
                EventHandler previous;
                EventHandler tmp;
                do
                {
                    // This is the same compare-and-retry loop as in
                    // DriveLanguageSourceChangedEvent, so subscriptions added concurrently are not
                    // lost.
                    previous = m_Occured;
                    tmp = (EventHandler)Delegate.Combine(previous, value);
                } while (previous != System.Threading.Interlocked.CompareExchange(ref m_Occured, tmp, previous));
            }

            remove
            {
                EventHandler previous;
                EventHandler tmp;
                do
                {
                    // Retries until the removal is applied to the current list. Removing an
                    // unknown handler leaves the list unchanged.
                    previous = m_Occured;
                    tmp = (EventHandler)Delegate.Remove(previous, value);
                } while (previous != System.Threading.Interlocked.CompareExchange(ref m_Occured, tmp, previous));
            }
        }

        #endregion

        #endregion

        #region Implemented Interfaces

        #region PubSubEvent

        /// <summary>
        /// Route the payload to all event subscribers. If listening to the UI thread, make sure to
        /// publish events on the UI thread. The <see cref="PubSubEvent{TPayload}"/> has a special overload
        /// of the Publish method to ensure success on executing on the UI thread.
        /// </summary>
        /// <param name="payload">Message to pass to all listeners.</param>
        public override void Publish(DriveLanguageChangedEventArgument payload)
        {
            base.Publish(payload);

            // Runs only after base.Publish returns. Handlers receive EventArgs.Empty rather than
            // the language payload.
            m_Occured(this, EventArgs.Empty);
        }

        #endregion

        #endregion
    }

}
