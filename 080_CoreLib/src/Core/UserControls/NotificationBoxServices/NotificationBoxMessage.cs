namespace Core.UserControls.NotificationBoxServices
{
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.UserControls.NotificationBoxServices;

    /// <summary>
    /// One message of the notification box: its text, its kind (the box drops a second message of
    /// a kind already queued) and the dialog type that picks its colour and icon.
    /// </summary>
    public class NotificationBoxMessage
    {
        public NotificationBoxMessage(string message, MessageType messageType, DialogType dialogType)
        {
            Message = message;
            MessageType = messageType;
            DialogType = dialogType;
        }

        public string Message { get; }

        /// <summary>
        /// Settable: RemoveMessages marks a queued message as removed through it.
        /// </summary>
        public MessageType MessageType { get; set; }

        public DialogType DialogType { get; }
    }
}
