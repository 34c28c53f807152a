using System;
using System.Collections.Generic;

namespace ExternalApi.VirtualDrives
{
    /// <summary>
    /// Starts, enables, disables and closes virtual drives. Results arrive through callbacks
    /// carrying a VdRequestStatus. Initialize takes a callback that receives the instances already
    /// running. RunRequest with a name returns a bool. Without a name it returns a generated
    /// playground name.
    /// </summary>
    public interface IVirtualDriveLauncher : IDisposable
    {
        bool IsConnected { get; }

        /// <summary>
        /// The request is identified by Guid. whenRequestFinished reports the outcome
        /// asynchronously through its status argument.
        /// </summary>
        void CloseRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        void DisableRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        void EnableRequest(Guid identifier, Action<object, string, VdRequestStatus> whenRequestFinished);

        List<VdMetaData> GetAvailableDrivesTypes();

        void Initialize(Action<IEnumerable<VdInstanceData>> runningInstancesCallback);

        /// <summary>
        /// This method informs the launcher that a Virtual Drive should be started, he provides the VD serial type.
        /// </summary>
        /// <param name="driveName">Desired playground of vD</param>
        /// <param name="vdDriveType">The drive type.</param>
        /// <returns></returns>
        bool RunRequest(string driveName, string vdDriveType);

        /// <summary>
        /// This method informs the launcher that a Virtual Drive should be automatically started,
        /// By automatically started we mean, that the launcher will provides a unique playground name ,
        /// <param name="vdDriveType">The drive type.</param>
        /// <returns>provides name of the new playground</returns>
        /// </summary> 
        string RunRequest(string vdDriveType);
    }
}
