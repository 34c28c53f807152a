/*
 * Constructs the single-drive backup/restore view model. Every service goes on to the base class,
 * while the view and the dispatcher proxy are kept here, beside two item lists: one for the loaded
 * backup file and one for an advanced restore. Both lists are created empty with the object and
 * are readonly, so their contents can change but the lists themselves cannot be replaced. The
 * constructor makes the object the view's data context, so the view's bindings resolve against it
 * from construction on.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using Core.Backup;
using Core.Bluetooth;
using Core.Lib.Files;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserAuthentication;
using CorePro.Modules.BackupRestore.View;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace CorePro.Modules.BackupRestore.ViewModel
{
    /// <summary>The view model's construction: its view, the dispatcher and the backup items of the loaded file.</summary>
    public partial class SingleDriveBackupRestoreProViewModel
    {
        private readonly SingleView viewElement;
        private readonly IDispatcherProxy dispatcherProxy;

        /// <summary>The items of the loaded backup file, in list order.</summary>
        private readonly List<BackupFileItem> standardBackupItems = new List<BackupFileItem>();

        /// <summary>The items picked for an advanced restore.</summary>
        private readonly List<BackupFileItem> advancedBackupItems = new List<BackupFileItem>();

        /// <summary>
        /// Takes fourteen parameters; the last twelve pass to the base constructor unchanged and in
        /// the same order, and only the view and the dispatcher proxy stay here.
        /// </summary>
        public SingleDriveBackupRestoreProViewModel(SingleView view, IDispatcherProxy dispatcherProxy, IDriveService driveService, IServer server,
            ILocalizationProvider localizationProvider, IDriveAccessibilityService driveAccessibilityService, IEventAggregator eventAggregator,
            ICustomLogger logger, IFileNameGenerator fileNameGenerator, IFileSystem fileSystem, IMessageWindowService messageWindowService,
            IUnityContainer container, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, IBluetoothConnection bluetoothConnection)
            : base(driveService, server, localizationProvider, driveAccessibilityService, eventAggregator, logger, fileNameGenerator,
                  fileSystem, messageWindowService, container, logOnOffPrivilegeResolver, bluetoothConnection)
        {
            viewElement = view;
            // The this. qualifier is needed because the parameter has the same name as the field.
            this.dispatcherProxy = dispatcherProxy;
            // Runs after both fields are stored, so they are already set by the time the view
            // starts binding to this object.
            viewElement.DataContext = this;
        }
    }
}
