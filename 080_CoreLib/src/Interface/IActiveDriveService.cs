/*
 * Tracks the active drive. ChangeDrive switches it by name, ActiveDriveChangedEvent announces the
 * change, and the service also exposes Start and Stop.
 */
using System;

namespace Core.Lib.Interface
{
    public interface IActiveDriveService
    {
        IActiveDrive ActiveDrive { get; set; }
        string ActiveDriveName { get; }

        void ChangeDrive(String newActivedriveName);
        void Start();
        void Stop();
        event EventHandler ActiveDriveChangedEvent;
    }
}
