/*
 * Drive as seen by the UI. It combines the base and authenticated drive contracts and adds events
 * for connection changes, connection failures, control blocks, info changes and notifications. It
 * also exposes the address, data groups, properties, a reference range, the actual speed as text,
 * the software version and a settable time.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Garrotro;

namespace Core.Lib.Interface
{
    public interface IUiDrive : IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        event EventHandler<DriveConnectionFailureEventArgs> DriveConnectionFailure;
        event EventHandler<ActiveDriveControlBlockEventArgs> DriveControlBlock;
        event EventHandler<DriveItemChangedEventArgs> DriveInfoChanged;
        event EventHandler<DriveNotificationEventArgs> DriveNotification;

        string DriveAddress { get; }
        List<IDriveDataGroup> DriveDataGroups { get; }
        DriveProperties DriveProperties { get; }
        double ReferenceMaxValue { get; }
        double ReferenceMinValue { get; }
        string SpeedActual { get; }
        bool SupportsMinMaxValues { get; }
        string SystemSoftwareVersion { get; }
        DateTime Time { get; set; }

        /// <summary>
        /// Returns the separate object that carries the reload-message flag for this drive.
        /// </summary>
        ISuppressibleDrive GetSuppressibleDrive();
        void LoadDriveDataGroups();
        bool Reboot();
        /// <summary>
        /// Registration and removal take the same caller string, so removing a registration means
        /// passing the name used when it was registered.
        /// </summary>
        void RegisterUpdateCall(string caller);
        void RemoveRegisteredUpdateCall(string caller);
    }
}
