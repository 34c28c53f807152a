namespace Core.Lib.UserControls.NotificationBoxServices
{
    using System;

    /// <summary>
    /// Nofitication box timer interface for testability
    /// </summary>
    public interface INotificationBoxTimer
    {
        /// <summary>
        /// Event raised when the first timer timesout
        /// </summary>
        event EventHandler<EventArgs> MainTimerTimeout;

        /// <summary>
        /// Event raised when the second timer timesout
        /// </summary>
        event EventHandler<EventArgs> ExtraTimerTimeout;

        /// <summary>
        /// Gets or sets the last message interval
        /// </summary>
        double ExtraTimerInterval { get; set; }

        /// <summary>
        /// Gets or sets the current message interval
        /// </summary>
        double MainTimerInterval { get; set; }

        /// <summary>
        /// Start the extra time
        /// </summary>
        void StartExtraTimer();

        /// <summary>
        /// Start the main timer
        /// </summary>
        void StartMainTimer();

        /// <summary>
        /// Stops the extra timer
        /// </summary>
        void StopExtraTimer();

        /// <summary>
        /// Stops the main timer
        /// </summary>
        void StopMainTimer();
    }
}
