/*
 * Implements a work handler that does no work: it holds a BackgroundWorker property, disposes of
 * nothing, and its DoWork reports an error.
 */
using Core.Common;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO.Ports;

namespace FirmwareManager.Common.WorkHandlers
{
    internal sealed class InvalidWorkHandler : IWorkHandler
    {
        public InvalidWorkHandler()
        {
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
        }

        public WorkHandlerResult DoWork()
        {
            // The implicit conversion wraps the error state in a WorkHandlerResult with no value.
            return CommonProgressState.Error;
        }
    }
}
