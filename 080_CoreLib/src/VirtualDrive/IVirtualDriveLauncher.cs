namespace Core.Lib.VirtualDrive
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface for launching/connceting to Virtual Drive Launcher instance.
    /// </summary>
    public interface IVirtualDriveLauncher
        : IDisposable
    {
        /// <summary>
        /// Initializes client side functionality.
        /// </summary>
        /// <param name="runningInstancesCallback">Callback function to be called on response.</param>
        void Initialize(Action<IEnumerable<VdInstanceData>> runningInstancesCallback);

        /// <summary>
        /// Closes drive.
        /// </summary>
        /// <param name="identifier">Associated identifier.</param>
        /// <param name="whenRequestFinished">Callback function to be called on response.</param>
        void CloseRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        /// <summary>
        /// Disables drive.
        /// </summary>
        /// <param name="identifier">Associated identifier.</param>
        /// <param name="whenRequestFinished">Callback function to be called on response.</param>
        void DisableRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        /// <summary>
        /// Enables drive.
        /// </summary>
        /// <param name="identifier">Associated identifier.</param>
        /// <param name="whenRequestFinished">Callback function to be called on response.</param>
        void EnableRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        /// <summary>
        /// Fetches drives types and their meta data.
        /// </summary>
        /// <returns><see cref="List<VdMetaData>"/> of available drives.</returns>
        List<VdMetaData> GetAvailableDrivesTypes();

        /// <summary>
        /// Runs a virtual drive (connect and establish tcp socket communication).
        /// </summary>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="vdDriveType">Drive type.</param>
        /// <returns><see cref="bool"/> which indicates success or failure.</returns>
        bool RunRequest(string driveName, string vdDriveType);

        /// <summary>
        /// Overload that takes only the drive type and returns a string instead of a success flag.
        /// </summary>
        string RunRequest(string vdDriveType);

        /// <summary>
        /// Connection state with launcher.
        /// </summary>
        bool IsConnected { get; }
    }
}
