/*
 * Plugs the fault logger into the drive navigation, keeping a per-drive window for it. On
 * initialization it registers an icon and adds a navigation entry for regular drives and offline
 * virtual drives. It also adds an entry to the Bluetooth drive whenever a Bluetooth device is
 * added. Selecting an entry activates a FaultLoggerViewModel window. StartUp rebuilds such a
 * window from serialized parameters. All entries share driveName, which the base helpers update by
 * reference.
 */
using System;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Icons;
using Core.Lib.Interface;

namespace Core.Modules.FaultLogger
{
    [Module(ModuleName = "FaultLoggerModule")]
    public partial class FaultLoggerModule : BaseModuleWithWindowActivator, IDisposable
    {
        // The module's name, also the key of its drive navigation entry.
        private const string Name = "FaultLoggerModule";
        /// <summary>
        /// Display name of the navigation entry, written by the base helpers and by the Bluetooth
        /// handler.
        /// </summary>
        private string driveName;

        public FaultLoggerModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, Name)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            IconService.RegisterIcon(Name, typeof(EventLoggerIcon));
            // The handler never reads its event argument, so each added device re-adds the same
            // Bluetooth entry.
            EventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(TabHeaderBluetoothDrive);
            base.AddDriveNavigationItem(Name, ref driveName, driveNav);
            // Both registrations take the same driveName by reference.
            base.AddDriveNavigationItemToOfflineVirtualDrives(Name, ref driveName, driveNav);
        }

        private void TabHeaderBluetoothDrive(DriveNotificationEventArgs e)
        {
            string bluetoothFaultLoggerLocalization = string.Empty;
            bluetoothFaultLoggerLocalization = LocalizationProvider.GetTranslation(Name);
            // Without a translation the Bluetooth drive gets no entry and driveName keeps its
            // previous value.
            if (string.IsNullOrEmpty(bluetoothFaultLoggerLocalization))
                return;
            driveNavigationRegisterCallback.AddItemToBluetoothDrive(Name, bluetoothFaultLoggerLocalization, this.driveNavBluetooth);
            driveName = bluetoothFaultLoggerLocalization;
        }

        public override Core.Lib.Interface.IView StartUp(string parameters, ref Func<string> serialize)
        {
            FaultLoggerViewModel viewmodel;
            StatusDriveDTO args = null;
            try
            {
                args = (StatusDriveDTO)ClassSerializer.Deserialize(parameters, typeof(StatusDriveDTO));
            }
            catch
            {
                // Any deserialization failure yields null, so no view is opened.
                return null;
            }

            viewmodel = Container.Resolve<FaultLoggerViewModel>();
            viewmodel.AttachToDrive(args.Channel, args.DriveNode);
            // If attaching fails, null is returned and serialize keeps the caller's value.
            if (viewmodel.AttachedToDrive())
            {
                // The lambda captures the view model, so each call reads its current state rather
                // than a snapshot.
                serialize = () => viewmodel.SerializedState;
                return viewmodel.View;
            }
            return null;
        }

        private void driveNav(string funcSubPath, int channel, int driveNode)
        {
            WindowActivator.ActivateWindow<FaultLoggerViewModel>(funcSubPath, channel, driveNode, Name);
        }

        private void driveNavBluetooth(string funcSubPath, int channel, int driveNode, bool newWindow = false)
        {
            WindowActivator.ActivateWindowBluetoothDrive<FaultLoggerViewModel>(funcSubPath, channel, driveNode, Name, true);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // Update drive name
            base.UpdateDriveNavigationItemName(Name, ref driveName);
        }
    }
}
