using Core.Common;
using System.ComponentModel;

namespace FirmwareManager.Common.WorkHandlers
{
    /// <summary>
    /// Intentionally invalid instance of <see cref="IWorkHandler"/>, used as default work handler before handler is configured
    /// </summary>
    internal sealed class InvalidWorkHandler : IWorkHandler
    {
        /// <summary>
        /// Initiates a new instance of <see cref="InvalidWorkHandler"/>
        /// </summary>
        public InvalidWorkHandler() { }

        /// <summary>
        /// Gets or sets <see cref="BackgroundWorker"/>, does nothing
        /// </summary>
        public BackgroundWorker BackgroundWorker { get; set; }

        /// <summary>
        /// Dispose implementation, does nothing
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Work handler implementation, does nothing
        /// </summary>
        /// <returns>Returns <see cref="ProgressState.Error"/></returns>
        public WorkHandlerResult DoWork()
        {
            // Converted implicitly to a result with a null Value.
            return ProgressState.Failed;
        }
    }
}
