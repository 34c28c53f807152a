using System;
using System.ComponentModel;

namespace FirmwareManager.Common.WorkHandlers
{
    public interface IWorkHandler : IDisposable
    {
        BackgroundWorker BackgroundWorker { get; set; }
        /// <summary>
        /// Runs synchronously on the caller's thread and returns Error on failure.
        /// </summary>
        WorkHandlerResult DoWork();
    }
}
