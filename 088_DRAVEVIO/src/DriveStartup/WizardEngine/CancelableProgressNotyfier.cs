using System;
using System.Threading;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// Represents <see cref="ICancelable"/> <see cref="INotifyProgress"/>
    /// </summary>
    public class CancelableProgressNotyfier : ProgressNotyfier, ICancelable, IDisposable
    {
        /// <summary>
        /// Created with the instance; cleared to null by Dispose.
        /// </summary>
        private CancellationTokenSource _TokenSource = new CancellationTokenSource();

        /// <summary>
        /// Cancels the specified operation.
        /// </summary>
        /// <value>true to cancel.</value>
        public virtual bool Cancel
        {
            set
            {
                // Setting false is ignored, so a requested cancel cannot be undone.
                if (!value )
                    return;

                // Without a source, or after Dispose, a cancel request is silently dropped.
                if (_TokenSource != null)
                    _TokenSource.Cancel();
            }
        }

        /// <summary>
        /// Gets the token source.
        /// </summary>
        /// <value>The token source.</value>
        public virtual CancellationTokenSource TokenSource => _TokenSource;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
            if (_TokenSource != null)
            {
                _TokenSource.Dispose();
                // Clearing the field makes a second Dispose a no-op and stops Cancel from touching
                // a disposed source.
                _TokenSource = null;
            }
        }
    }
}
