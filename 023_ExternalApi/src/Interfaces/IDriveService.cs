using ExternalApi.Events;
using System;
using System.Collections.Generic;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Entry point to drives for a plug-in. GetAllConnectedDrives leaves out offline drives, while
    /// GetAllLocalDrives includes connected, offline and virtual ones. GetDrive and GetFirstDrive
    /// return null when nothing matches, so check the result. RefreshAllDrivesFinished fires after
    /// a refresh ends. When LimitedNumberOfDrives is true, only a limited number of drives can be
    /// connected at once.
    /// </summary>
    public interface IDriveService : IDisposable
    {
		/// <summary>
		/// An event that gets triggered whenever the scoped Active drive has changed.
		/// This is only useful if you need to programmatically draw your own attention to the drive you're attached to (i.e. apply timeout)
		/// </summary>
        event EventHandler ActiveDriveChanged;

        /// <summary>
        /// Raised after Disconnect has finished.
        /// </summary>
        event EventHandler DisconnectFinished;

        /// Called by server after refresh was finished
        event EventHandler RefreshAllDrivesFinished;

        /// <summary> 
        /// true if limited number of drives server is used and by that only a limited number of drives can be connected simultaneously 
        /// </summary> 
        /// 
        bool LimitedNumberOfDrives { get; }

        /// <summary>
        /// Disconnect all drives. Used by security controller
        /// </summary>
        void Disconnect();

        /// <returns>
        /// Returns the current drive for the scope,
        /// Binds it to a Module or replaces with last active drive
        /// </returns>
        IActiveDrive GetActiveDrive();

        /// <summary>
        /// Gets a collection of available and connected drives (that are visible on connection page)
        /// Unlike GetAllLocalDrives does not contain offline drives.
        /// </summary>
        /// <returns></returns>
        List<IDrive> GetAllConnectedDrives();

        /// <summary>
        /// Gets a collection of available drives (that are visible on connection page)
        /// Contains connected, offline, and virtual drives.
        /// </summary>
        /// <returns></returns>
        List<IDrive> GetAllLocalDrives();

        /// <summary>
        /// Gets a specific drive by its coordinates (Channel and node)
        /// </summary>
        /// <param name="channel">the channel of the drive</param>
        /// <param name="driveNode">the node of the drive</param>
        /// <returns>reference to a drive, null if not found</returns>
        IDrive GetDrive(int channel, int driveNode);

        /// <summary>
        /// Gets first connected drive if exists
        /// </summary>
        /// <returns>Found drive or null</returns>
        IDrive GetFirstDrive();

        /// <summary>
        /// Refreshes and returns all drives
        /// </summary>
        /// <returns></returns>
        List<IDrive> RefreshAllDrives(bool userFired = false);
    }
}
