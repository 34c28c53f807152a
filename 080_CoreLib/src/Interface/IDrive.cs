using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.Lib.Interface
{
    #region IDrive

    /// <summary>
    /// This Interface is to be implemented by Drive specific classes.
    /// </summary>
    public interface IDrive : IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        #region Events

        /// <summary>
        /// Event indicating Change in Drive Connectivity
        /// </summary>
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// This event is triggered when we fail to Reconnect to drive
        /// </summary>
        event EventHandler<DriveConnectionFailureEventArgs> DriveConnectionFailure;

        /// <summary>
        /// EventHandler for DriveControlBlockEventArgs
        /// </summary>
        event EventHandler<ActiveDriveControlBlockEventArgs> DriveControlBlock;

        /// <summary>
        /// Notification after changing Drive Info like Name.
        /// </summary>
        event EventHandler<DriveItemChangedEventArgs> DriveInfoChanged;

        /// <summary>
        /// EventHandler for DriveInformation Update Notification to Application
        /// </summary>
        event EventHandler<DriveNotificationEventArgs> DriveNotification;
        #endregion

        #region Properties

        /// <summary>
        /// IP Address of the Drive
        /// </summary>
        string DriveAddress { get; }

        /// <summary>
        /// List of Drive Data Groups.
        /// </summary>
        List<IDriveDataGroup> DriveDataGroups { get; }

        /// <summary>
        /// Drive Properties
        /// </summary>
        DriveProperties DriveProperties { get; }

        /// <summary>
        /// Reference max value
        /// </summary>
        double ReferenceMaxValue { get; }

        /// <summary>
        /// Reference min value
        /// </summary>
        double ReferenceMinValue { get; }

        /// <summary>
        /// Actual Speed
        /// </summary>
        string SpeedActual { get; }

        /// <summary>
        /// Flag indicating if SupportedMinMaxValues are set
        /// </summary>
        bool SupportsMinMaxValues { get; }

        /// <summary>
        /// System Software version
        /// </summary>
        string SystemSoftwareVersion { get; }

        /// <summary>
        /// Drive Time Status
        /// </summary>
        DateTime Time { get; set; }

        #endregion

        #region Methods


        /// <summary>
        /// Get Suppressible Data Item
        /// </summary>
        /// <returns>Suppressible Drive</returns>
        ISuppressibleDrive GetSuppressibleDrive();

        /// <summary>
        /// Loads Drive Data Groups on Demand
        /// </summary>
        void LoadDriveDataGroups();
      
        /// <summary>
        /// RebootDrive Method to Reboot Drive.
        /// </summary>
        /// <returns>True if Rebooted Successfully, else false.</returns>
        bool Reboot();

        /// <summary>
        /// Registers UpdateCall from Caller
        /// </summary>
        /// <param name="caller">Caller which calls UpdateCall on Drive</param>
        void RegisterUpdateCall(string caller);

        /// <summary>
        /// Removes Registered Call from Drive
        /// </summary>
        /// <param name="caller">Caller which is deleted</param>
        void RemoveRegisteredUpdateCall(string caller);

       
        #endregion
    }

    #endregion
}
