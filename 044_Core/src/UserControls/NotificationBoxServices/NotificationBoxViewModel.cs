/*
 * Queues notification messages, exposes the head of the queue as the current message, and
 * re-raises a timer's main and extra timeouts as its own events. AddMessage starts the main timer
 * when the queue was empty. RemoveCurrentMessage dequeues the head, skips entries marked invalid,
 * and restarts the main timer if anything remains. RemoveMessages marks matching entries invalid
 * in place, so they are discarded when they reach the head. Property-change notifications follow
 * each queue change so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;

namespace Core.UserControls.NotificationBoxServices
{
    public class NotificationBoxViewModel : BaseViewModel, INotificationBoxViewModel
    {
        #region Consts
        /// <summary>
        /// Assigned to the extra timer interval, in the same units as the 5000 given to the main
        /// timer.
        /// </summary>
        public const double MessageExtraDuration = 2000;
        #endregion

        #region Private Variables
        /// <summary>
        /// False only inside RemoveCurrentMessage between its two notifications, so
        /// IsNewMessageReady reports false and then true, and listeners see a change even when
        /// another message follows at once.
        /// </summary>
        private bool _messageRemoveInProgress;
        private readonly NotificationBoxMessage _currentMessageDefaultValue;
        private readonly Queue<NotificationBoxMessage> _messageQueue;
        private EventHandler<EventArgs> _currentMessageMainTimeTimeout;
        private EventHandler<EventArgs> _currentMessageExtraTimeTimeout;
        private readonly INotificationBoxTimer _messageTimer;
        #endregion

        public NotificationBoxViewModel(INotificationBoxTimer notificationBoxTimer)
        {
            // Returned by CurrentMessage when the queue is empty or its head is marked invalid, so
            // bindings get an empty message instead of null.
            _currentMessageDefaultValue = new NotificationBoxMessage("", MessageType.GenericInfo, DialogType.Error);
            _messageQueue = new Queue<NotificationBoxMessage>();
            _messageRemoveInProgress = true;
            _messageTimer = notificationBoxTimer;
            InitializeMessageTimers();
        }

        #region Events  
        public event EventHandler<EventArgs> CurrentMessageExtraTimeTimeout
        {
            add
            {
                _currentMessageExtraTimeTimeout = (EventHandler<EventArgs>)Delegate.Combine(_currentMessageExtraTimeTimeout, value);
            }
            remove
            {
                _currentMessageExtraTimeTimeout = (EventHandler<EventArgs>)Delegate.Remove(_currentMessageExtraTimeTimeout, value);
            }
        }
        public event EventHandler<EventArgs> CurrentMessageMainTimeTimeout
        {
            add
            {
                _currentMessageMainTimeTimeout = (EventHandler<EventArgs>)Delegate.Combine(_currentMessageMainTimeTimeout, value);
            }
            remove
            {
                _currentMessageMainTimeTimeout = (EventHandler<EventArgs>)Delegate.Remove(_currentMessageMainTimeTimeout, value);
            }
        }


        #endregion

        #region Properties

        public NotificationBoxMessage CurrentMessage
        {
            get
            {
                return _messageQueue.Count > 0 && _messageQueue.Peek().MessageType != MessageType.InvalidType
                    ? _messageQueue.Peek() : _currentMessageDefaultValue;
            }
        }

        public bool IsNewMessageReady
        {
            get
            {
                return _messageRemoveInProgress && _messageQueue.Count > 0 && _messageQueue.Peek().MessageType != MessageType.InvalidType;
            }
        }
        #endregion

        #region Private Methods
        private void InitializeMessageTimers()
        {
            _messageTimer.MainTimerInterval = 5000;
            _messageTimer.ExtraTimerInterval = MessageExtraDuration;

            _messageTimer.ExtraTimerTimeout += ExtraTimerLimitForMessage;
            _messageTimer.MainTimerTimeout += MainTimerLimitForMessage;
        }
        private void NotifyCurrentMessageChange()
        {
            NotifyPropertyChanged(nameof(CurrentMessage));
            NotifyPropertyChanged(nameof(IsNewMessageReady));
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// With noTypeDuplicate set, the message is dropped if any queued entry, including the one
        /// on display, has the same type. Null and invalid-typed messages are ignored.
        /// </summary>
        public void AddMessage(NotificationBoxMessage message, bool noTypeDuplicate)
        {
            if (message == null || message.MessageType == MessageType.InvalidType) return;

            if (noTypeDuplicate)
            {
                if (_messageQueue.Any(x => x.MessageType == message.MessageType)) return;
            }

            // The timer is started only for a message that becomes the head. Messages queued
            // behind it wait until RemoveCurrentMessage restarts the timer.
            if (_messageQueue.Count == 0)
            {
                _messageTimer.StartMainTimer();
            }

            _messageQueue.Enqueue(message);
            NotifyCurrentMessageChange();
        }

        public void RemoveCurrentMessage()
        {
            // Both timers are stopped first, so a timeout meant for the old head cannot fire
            // against the next message.
            _messageTimer.StopExtraTimer();
            _messageTimer.StopMainTimer();
            _messageRemoveInProgress = false;
            NotifyCurrentMessageChange();

            if (_messageQueue.Count > 0)
            {
                _messageQueue.Dequeue();

                // Entries marked invalid by RemoveMessages are dropped here. For example, a queue
                // of A, invalid, B becomes B after one call.
                while (_messageQueue.Count > 0 && _messageQueue.Peek().MessageType == MessageType.InvalidType)
                {
                    _messageQueue.Dequeue();
                }
            }

            if (_messageQueue.Count > 0)
            {
                _messageTimer.StartMainTimer();
            }

            _messageRemoveInProgress = true;
            NotifyCurrentMessageChange();
        }
        /// <summary>
        /// Its signature matches EventHandler, so it can be subscribed directly to the timeout
        /// events.
        /// </summary>
        public void RemoveCurrentMessage(object sender, EventArgs e)
        {
            RemoveCurrentMessage();
        }

        public void RemoveMessages(MessageType messageType)
        {
            // A Queue cannot remove items from its middle, so matches are marked instead. This
            // changes the message objects themselves, including any the caller still holds.
            foreach (var message in _messageQueue)
            {
                if (message.MessageType != messageType) continue;

                message.MessageType = MessageType.InvalidType;
            }

            if (_messageQueue.Count <= 0) return;

            // The current message is removed only when it was one of those marked. Marked entries
            // further back stay queued until they reach the head.
            if (_messageQueue.Peek().MessageType != MessageType.InvalidType) return;

            RemoveCurrentMessage();
        }
        #endregion

        #region Event Handlers

        private void ExtraTimerLimitForMessage(object sender, EventArgs e)
        {
            // Forwards the timer's timeout with this view model as the sender.
            _currentMessageExtraTimeTimeout(this, EventArgs.Empty);
        }

        private void MainTimerLimitForMessage(object sender, EventArgs e)
        {
            _currentMessageMainTimeTimeout(this, EventArgs.Empty);
        }
        #endregion
    }
}
