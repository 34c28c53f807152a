/*
 * Defines the contract for a connected drive device: control commands, status and command words,
 * the reference range, device time, and access to its parameter source, data logger and adaptive
 * program. It extends the base drive contract and the RADIUS-authenticated drive contract, and
 * raises events for connection, item and notification changes.
 */
using System;

namespace Core.Lib.Interface {
    using Core.Lib.BaseClass;
    using Core.Lib.Events;

    public interface IDeviceDrive : IBaseDrive, IRadiusAuthenticatedDrive {
        #region Events

        event System.EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        event System.EventHandler<DriveItemChangedEventArgs> DriveItemChanged;

        event System.EventHandler<DriveNotificationEventArgs> Notification;

        #endregion Events

        #region Properties

        DateTime DeviceTime { get; set; }

        uint DeviceTimeSource { get; }
        bool HasReferenceInformation { get; }

        DriveProperties Properties { get; }

        double ReferenceMax { get; }

        double ReferenceMin { get; }

        double SpeedActual { get; }

        string SpeedActualFormatted { get; }

        int URLError { get; set; }

        #endregion Properties

        #region Public Methods and Operators

        void CoastStop();

        AdaptiveProgram GetAdaptiveProgram();

        DataLogger GetDataLogger();

        string GetDriveAddress();

        /// <summary>
        /// The nullable return lets an implementation report no word instead of a number.
        /// </summary>
        uint? GetDriveCommandWord();

        uint? GetDriveStatusWord();

        MemoryChipsetType GetMemoryChipsetType();

        IDriveParameterSource GetParameterSource();
        /// <summary>
        /// Reboot, SetDeviceName and SetDriveCommandWord report their result as a bool, while
        /// Reset, Start and Stop return nothing.
        /// </summary>
        bool Reboot();

        void Reset();

        bool SetDeviceName(string name);

        bool SetDriveCommandWord(uint command);

        void SetLocalControl(bool value);

        void SetReference(double referenceValue);

        void Shutdown();

        void Start();

        void StartUpdating();

        void Stop();

        void StopUpdating();

        void UpdateParameterSysLockedStatus();

        void UpdateStatus();

        #endregion Public Methods and Operators
    }
}
