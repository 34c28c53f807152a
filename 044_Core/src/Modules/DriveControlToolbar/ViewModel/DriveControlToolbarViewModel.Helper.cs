using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.UsageAnalytics;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    /// <summary>
    /// Represents the ViewModel for the Drive Control Toolbar, providing UI logic and data binding for drive control operations.
    /// </summary>
    public partial class DriveControlToolbarViewModel
    {
        private IDriveControlManager _driveControlManager;

        #region Active drive methods

        private IBaseDrive ActiveDrive
        {
            get
            {
                // While the toolbar is disabled every drive-bound property sees no drive, so the
                // bindings fall back to their null defaults, such as false, "N/A" and the default
                // minimum and maximum.
                if (InstanceContainer.DisableToolBar)
                {
                    return null;
                }

                return ServiceContainer.DriveCommandService.ActiveDrive;
            }
        }
        /// <summary>
        /// Sets the blocking state of the active drive control.
        /// </summary>
        /// <param name="block">True to block control, false to allow control.</param>
        private void SetActiveDriveControlBlock(object block)
        {
            // A parameter that is not a bool is ignored. False is accepted but does nothing, and
            // only true switches the drive to local control.
            if (!(block is bool value))
            {
                return;
            }
            if (value)
            {
                (ActiveDrive as IActiveDrive)?.SetToLocalControl();
            }
        }
        /// <summary>
        /// Stops the active drive motor.
        /// </summary>
        private void StopMotor()
        {
            // A running recording is stopped before the motor command, so the recording ends
            // before the drive's state changes. The same order is used for start, coast stop and
            // set reference.
            if (_driveControlManager != null && ServiceContainer.RecordService.IsRecording)
            {
                ServiceContainer.RecordService.Stop();
                _driveControlManager.StopActiveDrive();
            }
            else
            {
                _driveControlManager?.StopActiveDrive();
            }
        }

        /// <summary>
        /// Starts the active drive motor.
        /// </summary>
        private void StartMotor()
        {
            if (_driveControlManager != null && ServiceContainer.RecordService.IsRecording)
            {
                ServiceContainer.RecordService.Stop();
                _driveControlManager.StartActiveDrive();
            }
            else
            {
                _driveControlManager?.StartActiveDrive();
            }
        }
        /// <summary>
        /// Applies a coast stop to the motor of the active drive.
        /// </summary>
        private void CoastStopMotor()
        {
            if (_driveControlManager != null && ServiceContainer.RecordService.IsRecording)
            {
                ServiceContainer.RecordService.Stop();
                _driveControlManager.CoastStopActiveDrive();
            }
            else
            {
                _driveControlManager?.CoastStopActiveDrive();
            }
        }
        /// <summary>
        /// Resets alarms for the active drive.
        /// </summary>
        private void ResetAlarms()
        {
            _driveControlManager?.ResetActiveDrivesFaults();
        }

        /// <summary>
        /// Sets the reference value for the active drive.
        /// If recording is active, it stops the recording before applying the reference change.
        /// </summary>
        /// <param name="reference">The new reference value to set.</param>
        [UseAnalytics("ChangedReferenceDrive")]
        private void SetReference(double reference)
        {
            if (_driveControlManager != null && ServiceContainer.RecordService.IsRecording)
            {
                ServiceContainer.RecordService.Stop();
                _driveControlManager.SetReferenceToActiveDrive(reference);
            }
            else
            {
                _driveControlManager?.SetReferenceToActiveDrive(reference);
            }
        }

        #endregion

        #region _driveControlManager methodss

        [UseAnalytics("ChangedReferenceDrive")]
        private void OnLocalControlButtonClick(object sender, RoutedEventArgs e)
        {
            _driveControlManager?.SetActiveDriveToLocalControl();
        }

        [UseAnalytics("ChangedLocalRefernceDrive")]
        private void OnSetToRemoteButtonClick(object sender, RoutedEventArgs e)
        {
            _driveControlManager?.RemoteReferenceToLocalControl();
        }

        private void OnOfflineDrivesControlBlockChanged(object sender, ActiveDriveControlBlockEventArgs e)
        {
            if (e.BlockControl)
            {
                View.IsEnabled = false;
            }
            else
            {
                View.IsEnabled = true;
            }
        }
        #endregion

        #region Help methods
        /// <summary>
        /// Extracts the device and object type from a notification string.
        /// </summary>
        /// <param name="inputString">The notification string containing device information.</param>
        /// <param name="devicName">The extracted device name.</param>
        /// <param name="deviceValue">The extracted device value representing the object type.</param>
        private static void GetDeviceAndObjetFromNotification(string inputString, out string devicName,
            out int deviceValue)
        {
            char[] delimiterChars = { ':', ' ' };
            // Neighbouring delimiters give empty entries that still count as words, so index 6 is
            // the seventh token after splitting on ':' and ' '. Fewer tokens throw
            // IndexOutOfRangeException, and a non-numeric token throws FormatException.
            string[] words = inputString.Split(delimiterChars);

            var s = Convert.ToInt32(words[6]);

            devicName = words[1];
            deviceValue = s;

        }
        /// <summary>
        /// Checks if the drive is offline based on its name.
        /// </summary>
        /// <param name="name">The drive name to check.</param>
        /// <returns>True if the drive is offline, otherwise false.</returns>
        protected bool IsOfflineDrive(string name)
        {
            bool result = false;
            // Keeps the prefix up to and including the last backslash, for example "A\B\drive"
            // gives "A\B\". A name with no backslash gives an empty prefix, and a null name
            // throws.
            string str = name.Substring(0, name.LastIndexOf(Consts.BackSlash, StringComparison.Ordinal) + 1);
            if (Helpers.OfflineDriveRegexMatch(str))
            {
                result = true;
            }
            return result;
        }
        #endregion
    }
}
