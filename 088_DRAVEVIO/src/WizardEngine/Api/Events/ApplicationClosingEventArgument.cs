using System;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event argument is set in an event that is fired when the application that a view is contained in
    /// the event is fired to indicate that the a application is about to be closed and that the receiver
    /// shall perform the operations that it wants to do prior application close.
    /// The receiver can call CancelClosing if it wants to stop the application from being closed.
    /// !!! only BeforeApplicationClosingEvent allows closing to be canceled. The ApplicationClosingEvent (that comes after BeforeApplicationClosingEvent) does not allow closing to be canceled
    /// </summary>
    public class ApplicationClosingEventArgument : EventArgs
    {
        /// <summary>
        /// set to true if application closing shall be canceled
        /// </summary>
        public virtual bool Cancel { get; private set; }

        /// <summary>
        /// calls this method to stop the closing of the application
        /// </summary>
        public virtual void CancelClosing()
        {
            // Cancel only ever goes from false to true, so one subscriber's veto cannot be undone
            // by a later subscriber. Cancelling only counts during BeforeApplicationClosingEvent,
            // because ApplicationClosingEvent comes after it and closing can no longer be stopped.
            Cancel = true;
        }
    }
}
