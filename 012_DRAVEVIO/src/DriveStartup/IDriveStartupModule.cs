/*
 * Contract for a disposable drive startup module: start with arguments, stop, running query and
 * closed event.
 */
using System;

namespace DRAVEVIO.DriveStartup
{
    public interface IDriveStartupModule : IDisposable
    {
        event EventHandler DriveStartupClosed;
        bool IsDisposed { get; }
        bool DisplayReLaunchWarning();
        bool IsRunning();
        void Start(string[] args);
        void Stop();
    }
}
