using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Represents object which could notyfy progress changed
    /// </summary>
    public class ProgressNotyfier : INotifyProgress
    {
        /// <summary>
        /// Only stored and returned here; Notify raises events the same way whether or not this is
        /// set.
        /// </summary>
        private bool _SupportPrecentage;

        #region Public Events


        /// <summary>
        /// Raised when progress has changed.
        /// </summary>
        /// <value></value>
        public virtual event EventHandler<ProgressEventArgs> ProgressChanged = delegate { };
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether progress notyfier supports precentage.
        /// </summary>
        /// <value>
        /// <c>true</c> if support precentage; otherwise, <c>false</c>.
        /// </value>
        public virtual bool SupportPrecentage
        {
            get { return _SupportPrecentage; }
            set { _SupportPrecentage = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Announces the progress.
        /// </summary>
        /// <param name="message">Progress message</param>
        public virtual void Notify(string message)
        {
            // Message-only calls report 0, so handlers cannot tell them from a real 0% report.
            Notify(message, 0);
        }

        /// <summary>
        /// Announces the progress.
        /// </summary>
        /// <param name="message">Progress message</param>
        /// <param name="percentage">Progress percentage</param>
        public virtual void Notify(string message, int percentage)
        {
            // The empty default delegate means this never meets a null event, even with no
            // subscribers, though removing every handler manually can make it null again. A
            // handler's exception propagates to the caller and skips later handlers.
            ProgressChanged(this, new ProgressEventArgs(message, percentage));
        }
        #endregion
    }
}
