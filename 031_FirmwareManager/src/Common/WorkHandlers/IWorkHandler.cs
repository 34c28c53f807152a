/*
 * Runs one job through DoWork and returns a WorkHandlerResult, using a settable BackgroundWorker.
 */
using System;
using System.ComponentModel;

namespace FirmwareManager.Common.WorkHandlers
{
    public interface IWorkHandler : IDisposable
    {
        BackgroundWorker BackgroundWorker { get; set; }

        WorkHandlerResult DoWork();
    }
}
