using ExternalApi.Events;
using System;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// A drive as seen by plug-ins. It is disposable, so release it when done with it. Channel and
    /// DriveNode together locate the drive, matching the arguments of IDriveService.GetDrive.
    /// </summary>
    public interface IDrive : IDisposable
    {
        /// <summary>
        /// Fires whenever the connection changes (i.e. when connecting to drive)
        /// </summary>
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Fires whenever a connection to a drive fails
        /// </summary>
        event EventHandler<DriveConnectionFailureEventArgs> DriveConnectionFailure;

        /// <summary>
        /// Informs the driveservice about a blocked drive control.
        /// </summary>
        event EventHandler<ActiveDriveControlBlockEventArgs> DriveControlBlock;

        /// <summary>
        /// Fires whenever DriveInformation changes (i.e. when connecting a drive with another type)
        /// </summary>
        event EventHandler<DriveItemChangedEventArgs> DriveInfoChanged;

        /// <summary>
        /// Fires whenever a drive has some information
        /// DEPRECATED (for future drive faults and alarms will be as separate opc items)
        /// </summary>
        event EventHandler<DriveNotificationEventArgs> DriveNotification;

        /// <summary>
        /// Reference value which is currently active. For ACS880-CCD series only.
        /// </summary>
        string ActiveReference { get; }

        /// <summary>
        /// Channel half of the drive's location. DriveNode is the other half.
        /// </summary>
        int Channel { get; }

        bool Direction { get; }

        string DriveAddress { get; }

        string DriveModel { get; }

        /// <summary>
        /// Node ID.
        /// </summary>
        int DriveNode { get; }

        /// <summary>
        /// Static description of the drive, shared in shape with
        /// IDriveParameterSource.DriveProperties.
        /// </summary>
        IDriveProperties DriveProperties { get; }

        string FaultCode { get; }

        /// <summary>
        /// Check this before issuing control actions. ConnectionChanged fires when it may have
        /// changed.
        /// </summary>
        bool IsConnected { get; }

        bool IsFault { get; }

        /// <summary>
        /// if true the local control is saved.
        /// </summary>
        bool IsLocal { get; }

        /// <summary>
        /// If true a request to set the drive to local control mode is disabled.
        /// </summary>
        bool IsLocalRequestDisabled { get; }

        /// <summary>
        /// Indicates if the parameter system is locked. For ACH880 and ACH580 drives only.
        /// </summary>
        bool? IsParameterSystemLocked { get; }

        bool IsReferenceEnabled { get; }

        bool IsRunning { get; }

        /// <summary>
        /// Indicates if the drive is currently in an update mode.
        /// </summary>
        bool IsUpdating { get; }

        bool IsWarning { get; }

        string Name { get; }

        /// <summary>
        /// Product Id as provided by the server
        /// </summary>
        string ProductFamily { get; }

        /// <summary>
        /// Reference is a string. Its numeric limits are ReferenceMinValue and ReferenceMaxValue,
        /// and those are only meaningful when SupportsMinMaxValues is true.
        /// </summary>
        string Reference { get; }

        double ReferenceMaxValue { get; }

        double ReferenceMinValue { get; }

        string ReferenceUnit { get; }

        /// <summary>
        /// Speed is a display string, not a number. Parse it before doing any arithmetic.
        /// </summary>
        string SpeedActual { get; }

        /// <summary>
        /// Indicates if the min/max values are available
        /// </summary>
        bool SupportsMinMaxValues { get; }

        string SystemSoftwareVersion { get; }

        /// <summary>
        /// Drive time. Its kind and time zone are not defined here.
        /// </summary>
        DateTime Time { get; }

        string Type { get; }

        /// <summary>
        /// Method to load type specific parameter data groups from its OCX. For ACS880-CCD drives only.
        /// </summary>
        void LoadDriveDataGroups();

        /// <summary>
        /// Register the UI of a drive on polltime
        /// </summary>
        /// <param name="caller"></param>
        void RegisterUpdateCall(string caller);

        /// <summary>
        /// remove the UI registration from drive updates
        /// for quick drives and simpleapp mode
        /// </summary>
        /// <param name="caller"></param>
        void RemoveRegisteredUpdateCall(string caller);
    }
}
