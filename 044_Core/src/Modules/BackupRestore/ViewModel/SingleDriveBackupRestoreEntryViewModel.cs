/*
 * Binds a BackupSingleView to the inherited backup and restore logic, using this model as the
 * view's DataContext for the model's lifetime. The base class calls the overridden hooks to
 * disable the view and refresh its buttons, and both hand the view change to the dispatcher.
 * Dispose detaches the view before base cleanup.
 */
using System.IO.Abstractions;
using Core.Bluetooth;
using Core.Lib.Files;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserAuthentication;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Modules.BackupRestore.View;
using System.Windows;
using System.Windows.Controls;

namespace Core.Modules.BackupRestore.ViewModel
{
    public class SingleDriveBackupRestoreEntryViewModel : SingleDriveBackupRestoreViewModel
    {
        private readonly IDispatcherProxy _dispatcher;
        private readonly BackupSingleView _view;

        public SingleDriveBackupRestoreEntryViewModel(BackupSingleView view, IDispatcherProxy dispatcher, IDriveService driveService, IServer server,
            ILocalizationProvider localizationProvider, IDriveAccessibilityService driveAccessibilityService, IEventAggregator eventAggregator,
            ICustomLogger logger, IFileNameGenerator fileNameGenerator, IFileSystem fileSystem, IMessageWindowService messageWindowService,
            IUnityContainer container, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, IBluetoothConnection bluetoothConnection)
            : base(driveService, server, localizationProvider, driveAccessibilityService, eventAggregator, logger, fileNameGenerator,
                  fileSystem, messageWindowService, container, logOnOffPrivilegeResolver, bluetoothConnection)
        {
            _view = view;
            _dispatcher = dispatcher;
            // The view reads its commands and state from this model.
            _view.DataContext = this;
        }

        public override IView View => _view;


        /// <summary>
        /// Forwards to the three-argument base Restore, always passing false and null as the last
        /// two arguments.
        /// </summary>
        public void Restore(string path)
        {
            this.Restore(path, false, null);
        }


        protected override void DisableView(bool disable)
        {
            // The view is enabled exactly when disable is false, so DisableView(true) sets
            // IsEnabled to false; BeginInvoke queues the change rather than running it inline.
            _dispatcher.BeginInvoke(() => _view.IsEnabled = !disable);
        }


        protected override void Dispose(bool disposing)
        {
            // Clearing the DataContext before base disposal unbinds the view from this model.
            if (_view != null)
            {
                _view.DataContext = null;
            }

            base.Dispose(disposing);
        }


        protected override void RefreshButtons()
        {
            // Button availability is re-evaluated through the same queued dispatcher call as
            // DisableView.
            _dispatcher.BeginInvoke(() => { _view.RefreshButtonsAvailability(); });
        }
    }
}
