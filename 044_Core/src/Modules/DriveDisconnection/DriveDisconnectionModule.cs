/*
 * Adds a "disconnect drive" entry to each Bluetooth drive as it is reported and, on confirmation,
 * drops the active Bluetooth connection and restarts Bluetooth communication. Initialize
 * subscribes to the device-added event, and each event attaches the menu entry through the drive
 * navigation callback. Clicking the entry shows a Yes/No dialog. Teardown proceeds only if the
 * user says Yes and every open presentation module agrees to close.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.DriveNavigation;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Unity;

namespace Core.Modules.DriveDisconnection
{
    public partial class DriveDisconnectionModule : BaseModuleWithWindowActivator
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IModuleInstanceCatalog moduleService;
        private readonly IMessageWindowService messageWindowService;
        private readonly IDriveService driveService;
        /// <summary>
        /// Header text of the navigation item, passed by ref to AddDriveNavigationItem and
        /// overwritten with the translated label whenever a device is added.
        /// </summary>
        private string menuItemHeader;

        public DriveDisconnectionModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, IEventAggregator eventAggregator, IModuleInstanceCatalog moduleService,
            IMessageWindowService messageWindowService, IDriveService driveService)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, nameof(DriveDisconnectionModule))
        {
            this.eventAggregator = eventAggregator;
            this.moduleService = moduleService;
            this.messageWindowService = messageWindowService;
            this.driveService = driveService;
        }

        public override void Initialize()
        {
            base.Initialize();
            eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(DeviceAdded);
            AddDriveNavigationItem("DriveDisconnectionItem", ref menuItemHeader, OnDriveNavigationItemClicked);
        }

        /// <summary>
        /// Returns false at the first non-null presentation module whose CanClose refuses. With no
        /// modules it returns true, so disconnection is not blocked.
        /// </summary>
        private bool ActDeviceNotConnected()
        {
            foreach (IModulePresentation modulePresentation in moduleService.GetModulesOfType<IModulePresentation>())
            {
                if (modulePresentation != null && !modulePresentation.CanClose())
                {
                    return false;
                }
            }
            return true;
        }

        internal void SetDriveToRemoteModeIfLocalDrive()
        {
            // If the callback object is not an IDriveNavigationManager, the cast yields null and
            // no remote mode is set.
            IDriveNavigationManager manager = driveNavigationRegisterCallback as IDriveNavigationManager;
            manager?.SetRemoteModeOnBluetoothDrive();
        }

        private async void OnDriveMenuItemClicked(string text, int id, int parentId, bool forceDisable = false)
        {
            Dictionary<MessageBoxResult, string> customButtonLabels = new Dictionary<MessageBoxResult, string>
            {
                { MessageBoxResult.Yes, "DriveDisconnect" },
                { MessageBoxResult.No, "Cancel"   }
            };
            string caption = LocalizationProvider.GetTranslation("BTCriticalStop");

            StringBuilder sb = new StringBuilder(Environment.NewLine);
            sb.AppendLine(LocalizationProvider.GetTranslation("ConfirmDriveDisconnection"));
            // Result is read only after ShowDialog returns, so the decision below uses the button
            // the user pressed.
            messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(sb.ToString(), caption, new Guid("BA1EFAF9-CCBC-44D7-9853-60F5F2C2BB5B"), MessageBoxButton.YesNo, customButtonLabels));
            // Because of short-circuit evaluation, modules are asked CanClose only after the user
            // chose Yes. A No answer never queries them.
            bool destroyDrive = messageWindowService.Result == MessageBoxResult.Yes && ActDeviceNotConnected();

            if (destroyDrive)
            {
                // Switches the drive to remote mode and clears the active drive first.
                // Communication is then closed and reinitialised strictly in sequence, each step
                // awaited before the next.
                SetDriveToRemoteModeIfLocalDrive();
                driveService.ResetActiveBluetoothDrive();

                await driveService.CloseBluetoothCommunication();
                await driveService.InitBluetoothCommunication();
            }
        }

        private void OnDriveNavigationItemClicked(string text, int id, int parentId)
        {
        }

        private void DeviceAdded(DriveNotificationEventArgs notificationArgs)
        {
            string insideID;

            insideID = LocalizationProvider.GetTranslation("DriveDisconnectionItem");
            // An empty or missing translation means no menu entry is added for this device and the
            // header keeps its previous value.
            if (!string.IsNullOrEmpty(insideID))
            {
                driveNavigationRegisterCallback.AddItemToBluetoothDrive("DriveDisconnectionItem", insideID, OnDriveMenuItemClicked);
                menuItemHeader = insideID;
            }
        }
    }
}
