/*
 * Opens a single-drive backup and restore window from three routes: a drive navigation entry, an
 * entry added when a Bluetooth device appears, or restored saved state. Initialize registers the
 * normal navigation item and subscribes to device-added events; the handler for those events adds
 * the Bluetooth item. Every route opens SingleDriveBackupRestoreEntryViewModel through the window
 * activator. entryTitle is shared by registration, the Bluetooth handler and language changes, and
 * is passed by ref to the base helpers.
 */
using System;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.BackupRestore.ViewModel;
using Core.Modules.StatusWindow;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Modules.BackupRestore
{
    /// <summary>
    /// Defines the <see cref="BackupRestoreEntryModule" />.
    /// </summary>
    [Module(ModuleName = nameof(BackupRestoreEntryModule))]
    [ModuleDependency("DriveNavigationModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("WindowManagerModule")]
    public partial class BackupRestoreEntryModule : BaseModuleWithWindowActivator
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Set to null in Dispose, which is why it is not readonly.
        /// </summary>
        private IDriveService driveService;
        /// <summary>
        /// Caption of the navigation item; passed by ref to the base helpers, so they may write it.
        /// The Bluetooth handler overwrites it.
        /// </summary>
        private string entryTitle;

        public BackupRestoreEntryModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, IEventAggregator eventAggregator, IDriveService driveService)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, nameof(BackupRestoreEntryModule))
        {
            this.eventAggregator = eventAggregator;
            this.driveService = driveService;
        }

        /// <inheritdoc/>
        public override bool CanClose()
        {
            // Closing is never vetoed.
            return true;
        }

        /// <inheritdoc/>
        public override void Initialize()
        {
            base.Initialize();
            this.eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(this.OnBluetoothDeviceAddedEvent);
            // Choosing this item calls Activate with the name, channel and drive node it is given.
            this.AddDriveNavigationItem(nameof(BackupRestoreEntryModule), ref this.entryTitle, this.Activate);
        }

        /// <summary>
        /// The OnBluetoothDeviceAddedEvent.
        /// </summary>
        /// <param name="args">The <see cref="DriveNotificationEventArgs" />.</param>
        private void OnBluetoothDeviceAddedEvent(DriveNotificationEventArgs args)
        {
            string deviceName = this.LocalizationProvider.GetTranslation(nameof(BackupRestoreEntryModule));

            // A missing translation leaves the Bluetooth drive without this entry and keeps
            // entryTitle unchanged.
            if (string.IsNullOrEmpty(deviceName))
            {
                return;
            }

            this.driveNavigationRegisterCallback.AddItemToBluetoothDrive(
                nameof(BackupRestoreEntryModule),
                deviceName,
                this.ActivateBluetoothDrive);
            // Later language changes pass this Bluetooth caption to UpdateDriveNavigationItemName.
            this.entryTitle = deviceName;
        }

        /// <inheritdoc/>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            IUiDrive drive;
            StatusDriveDTO status;
            try
            {
                // serializedState must hold a serialized StatusDriveDTO; its Channel and DriveNode
                // identify the drive to reopen.
                status = (StatusDriveDTO)ClassSerializer.Deserialize(
                    serializedState,
                    typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                // Only ClassSerializationException is caught here: the user sees a translated
                // message and no view is returned.
                MessageBox.Show(this.LocalizationProvider.GetTranslation("FileParserError"));
                return null;
            }

            // A direct cast, so the result must be an IUiDrive or null; when it is null, no window
            // opens.
            drive = (IUiDrive)this.driveService.GetDrive(status.Channel, status.DriveNode);

            if (drive == null)
            {
                return null;
            }

            // The window opens as a side effect, so StartUp returns null even on success and
            // leaves serialize untouched.
            this.WindowActivator.ActivateWindow<SingleDriveBackupRestoreEntryViewModel>(
                drive.Name,
                drive.Channel,
                drive.DriveNode,
                nameof(BackupRestoreEntryModule));
            return null;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            this.driveService = null;
            base.Dispose(disposing);
        }

        /// <inheritdoc/>
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // Refreshes the caption for the new language through the shared entryTitle reference.
            this.UpdateDriveNavigationItemName(nameof(BackupRestoreEntryModule), ref this.entryTitle);
        }

        /// <summary>
        /// Handles the activate.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The driveNode.</param>
        private void Activate(string name, int channel, int driveNode)
        {
            this.WindowActivator.ActivateWindow<SingleDriveBackupRestoreEntryViewModel>(
                name,
                channel,
                driveNode,
                nameof(BackupRestoreEntryModule));
        }

        /// <summary>
        /// OnActivateBluetoothDrive.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The driveNode.</param>
        /// <param name="isBluetooth">The isBluetooth.</param>
        private void ActivateBluetoothDrive(string name, int channel, int driveNode, bool isBluetooth = true)
        {
            // Opens the same view model as Activate, but through the Bluetooth-specific activator
            // call.
            this.WindowActivator.ActivateWindowBluetoothDrive<SingleDriveBackupRestoreEntryViewModel>(
                name,
                channel,
                driveNode,
                nameof(BackupRestoreEntryModule),
                true);
        }
    }
}
