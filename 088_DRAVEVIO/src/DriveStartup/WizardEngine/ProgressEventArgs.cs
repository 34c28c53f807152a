using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Represents event data for progress event
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="message">Message</param>
        public ProgressEventArgs(string message)
            : this(message, 0)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="precentage">Progress percentage</param>
        public ProgressEventArgs(string message, int precentage)
        {
            // Both values are fixed here; the private setters keep handlers from altering shared
            // event data.
            Message = message;
            // Stored as given with no range check, so values outside 0 to 100 pass through; the
            // one-argument constructor always uses 0.
            Precentage = precentage;
        }

        #region Public Properties
        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public virtual string Message { get; private set; }

        /// <summary>
        /// Gets the precentage.
        /// </summary>
        /// <value>
        /// The precentage.
        /// </value>
        public virtual int Precentage { get; private set; }
        #endregion
    }
}
