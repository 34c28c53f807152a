using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.DriveNavigation;

namespace Core.Modules.DriveDisconnection
{
    /// <summary>
    /// Module for the DriveDisconnection, which shows a button for the drive navigation.
    /// </summary>
    public partial class DriveDisconnectionModule : BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Initializes the module.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);

            AddDriveNavigationItem(Properties.Resources.TRG_NavigationItem_BluetoothDriveName, ref memoryBluetoothDriveName, AddBluetoothDriveToDriveNavigation);
        }

        /// <summary>
        /// Checks if module can be closed. Returns false if any module cannot be closed.
        /// </summary>
        private bool CheckModuleForClose()
        {
            foreach (var module in regionManager.GetModulesOfType<IModulePresentation>())
            {
                // A null module counts as closable; one module refusing is enough to stop the
                // disconnect.
                if (!module?.CanClose() ?? false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the Drive to Remote Mode if the Drive is LocalMode.
        /// </summary>
        internal void SetDriveToRemoteModeIfLocalDrive()
        {
            // Only does something if the callback object also implements IDriveNavigationManager;
            // otherwise the cast yields null and nothing happens.
            var driveManager = driveNavigationRegisterCallback as IDriveNavigationManager;
            driveManager?.SetRemoteModeOnBluetoothDrive();

        }

        /// <summary>
        ///  Asks the user to disconnect the bluetooth drive and, if confirmed, sets the drive to remote mode and restarts the bluetooth communication.
        /// </summary>
        /// <param name="driveDisplayName">string with drive name</param>
        /// <param name="numberOfActiveAxis">number of axis which are used</param>
        /// <param name="indexOfLocalMode">Index which setting shall be used</param>
        private async void DriveToRemoteModeRoutine(string driveDisplayName, int numberOfActiveAxis, int indexOfLocalMode, bool switchLocalModeOff = false)
        {
            var buttonTexts = new Dictionary<MessageBoxResult, string>
            {
                { MessageBoxResult.Yes, "" },
                { MessageBoxResult.No, "" }
            };
            var title = localizationProvider.GetTranslation("");
            var message = new StringBuilder(Environment.NewLine);
            var question = localizationProvider.GetTranslation("");
            message.AppendLine(question);

            messageWindowService.ShowDialog(DialogType.Question, new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.YesNo, buttonTexts, null, ContentDisplayMethod.Default, null, null, null), null, null);

            // ShowDialog is treated as blocking: the answer is read from Result right after the
            // call returns.
            if (messageWindowService.Result != MessageBoxResult.Yes)
            {
                return;
            }

            // Runs only after the user confirms, so modules are checked for close only on an
            // actual disconnect request.
            if (!CheckModuleForClose())
            {
                return;
            }

            // Remote mode is set before the active drive is reset and communication closed, while
            // the drive can still be reached.
            SetDriveToRemoteModeIfLocalDrive();
            driveService.ResetActiveBluetoothDrive();
            await driveService.CloseBluetoothCommunication();
            // Closing is awaited first so the new bluetooth session starts only after the old one
            // has ended.
            await driveService.InitBluetoothCommunication();
        }


        /// <summary>
        /// This method does nothing. All the action is done in the LocalMode add to drive navigation view model 
        /// Kept for compatibility.
        /// </summary>
        private void AddBluetoothDriveToDriveNavigation(string driveName, int numberOfActiveAxis, int indexChannelMode)
        {
        }

        /// <summary>
        /// Adds the bluetooth drive to the DriveNavigation when a bluetooth device was added.
        /// </summary>
        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
        {
            var driveName = LocalizationProvider.GetTranslation(Properties.Resources.TRG_NavigationItem_BluetoothDriveName);

            // Without a translated name, no navigation entry is added and the stored name stays as
            // it was.
            if (string.IsNullOrEmpty(driveName))
            {
                return;
            }

            driveNavigationRegisterCallback.AddItemToBluetoothDrive(Properties.Resources.TRG_NavigationItem_BluetoothDriveName, driveName, DriveToRemoteModeRoutine);
            memoryBluetoothDriveName = driveName;
        }

    }
}
