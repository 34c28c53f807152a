namespace Core.Lib.UserControls.NotificationBoxServices
{
    using System;
    using System.ComponentModel;
    using Core.UserControls.NotificationBoxServices;

    /// <summary>
    /// Nofitication box interface for testability
    /// </summary>
    public interface INotificationBoxViewModel
        : INotifyPropertyChanged
    {
        /// <summary>
        /// Event raised next message is shown on the view
        /// </summary>
        event EventHandler<EventArgs> CurrentMessageMainTimeTimeout;

        /// <summary>
        /// Event raised one message is removed and before the next current message is set
        /// </summary>
        event EventHandler<EventArgs> CurrentMessageExtraTimeTimeout;

        /// <summary>
        /// Gets current message
        /// </summary>
        NotificationBoxMessage CurrentMessage { get; }

        /// <summary>
        /// Gets if new message is ready to be displayed
        /// </summary>
        bool IsNewMessageReady { get; }

        /// <summary>
        /// Adds new messages for displaying
        /// </summary>
        /// <param name="message">A notification message</param>
        /// <param name="noTypeDuplicate">Prevent duplication based on message type</param>
        void AddMessage(NotificationBoxMessage message, bool noTypeDuplicate);

        /// <summary>
        /// Removes current message and sets next
        /// </summary>
        void RemoveCurrentMessage();

        /// <summary>
        /// Removes the current message. Used by event handlers.
        /// </summary>
        /// <param name="sender">Event trigger object</param>
        /// <param name="e">Event arguments</param>
        void RemoveCurrentMessage(object sender, EventArgs e);

        /// <summary>
        /// Removes notifications based on type.
        /// </summary>
        void RemoveMessages(MessageType messageType);
    }
}
