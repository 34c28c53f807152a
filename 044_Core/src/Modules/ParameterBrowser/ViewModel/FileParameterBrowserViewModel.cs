/*
 * This view model drives a parameter browser whose parameters come from a file rather than a live
 * drive. OpenFromFile loads a parameter source through the repository, hands it and its path to
 * the offline user set view model, reloads the parameter list and records the path; Reload first
 * asks the user to pick a file. The stored path in fileName is shared by InitDrive, the
 * copy-to-drive restore and SerializedState. Copying to a drive needs a chosen channel and node
 * and an enabled transfer button, then restores the file through RestoreBackup. Connection events
 * either reload parameters off the UI thread or stop polling and disable the view on it.
 */
#nullable enable

namespace Core.Modules.ParameterBrowser.ViewModel
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;

    using Core.Backup;
    using Core.Bluetooth;
    using Core.Common;
    using Core.Events;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.Threading;
    using Core.Lib.Utils;
    using Core.Lib.UserControls;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Modules.ParameterBrowser.UserSets;
    using Core.Modules.ParameterBrowser.Views;

    using Unity;
    using Microsoft.Win32;

    public class FileParameterBrowserViewModel : BaseParameterBrowserViewModel, Lib.Interface.IPrintable, Lib.Interface.IPrintableContentSelection
    {
        /// <summary>
        /// Also passed to the base class; kept here so InitDrive and OpenFromFile can point it at
        /// the current parameter source and file path.
        /// </summary>
        private readonly IOfflineUserSetViewModel offlineUserSetViewModel;

        public FileParameterBrowserViewModel(Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, Core.Lib.Interface.IServer server, Core.Lib.Files.IFileNameGenerator fileNameGenerator, Core.Lib.Interface.ICustomLogger logger, Core.Lib.Interface.ILocalizationProvider localizationProvider, Core.Lib.Interface.IDriveAccessibilityService driveAccessibilityService, System.IO.Abstractions.IFileSystem fileSystem, Core.Interfaces.IPumpMessage pumpMessage, Core.Lib.Interface.IRepository repository, Core.Lib.Interface.IWindowManager windowManager, Core.Lib.UserControls.MessageWindowServices.IMessageWindowService messageWindowService, Core.Lib.App.IAppSettingsProvider appSettingsProvider, Core.Lib.Threading.IDispatcherProxy dispatcherProxy, Unity.IUnityContainer unityContainer, Core.Utils.Interfaces.IActionWithProgressProvider actionWithProgressProvider, Core.Modules.ParameterBrowser.GroupsAndParameters.IGroupsAndParametersHandlerFactory groupsAndParametersHandlerFactory, Core.Lib.UsageAnalytics.IUsageAnalyticsCollector usageAnalyticsCollector, Core.Bluetooth.IBluetoothConnection bluetoothConnection, Core.Modules.ParameterBrowser.UserSets.IOfflineUserSetViewModel offlineUserSetViewModel)
            : base(view, eventAggregator, server, fileNameGenerator, logger, localizationProvider, driveAccessibilityService, fileSystem, pumpMessage, repository, windowManager, messageWindowService, appSettingsProvider, dispatcherProxy, offlineUserSetViewModel, unityContainer, actionWithProgressProvider, groupsAndParametersHandlerFactory, usageAnalyticsCollector, bluetoothConnection)
        {
            this.offlineUserSetViewModel = offlineUserSetViewModel;
        }


        /// <summary>
        /// Path of the opened file, empty until Reload picks one or OpenFromFile succeeds; used as
        /// the restore source, passed to the offline user set and serialized as the identifier.
        /// </summary>
        private string fileName = string.Empty;

        private bool isViewInvisible;

        /// <summary>
        /// The model counts as initialized once a parameter source has been loaded by OpenFromFile;
        /// Dispose sets it back to null.
        /// </summary>
        protected override bool IsModelInitialized()
        {
            return this.DriveParameterSource != null;
        }

        /// <summary>
        /// Reset to defaults is always disabled in the file-backed browser.
        /// </summary>
        public override bool IsResetToDefaultEnabled()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes straight through to the view; the cast throws InvalidCastException if
        /// the view is not a ParameterBrowserView_V2.
        /// </summary>
        public bool IsDownloadToDriveButtonVisible
        {
            get 
            {
                return ((ParameterBrowserView_V2)this.ParameterBrowserView).IsDownloadToDriveButtonVisible;
            }

            set
            {
                ((ParameterBrowserView_V2)this.ParameterBrowserView).IsDownloadToDriveButtonVisible = value;
            }
        }

        /// <summary>
        /// Handles the copy-offline-values request: makes sure a drive target is chosen, checks
        /// that transfer is enabled, stamps the target address on the source and restores the file
        /// to the drive.
        /// </summary>
        protected override void ParameterBrowserView_CopyOfflineValuesToDrive(object? sender, EventArgs e)
        {
            var view = sender as ParameterBrowserView_V2;

            if (view == null)
            {
                return;
            }

            // In the Pro version, channel 0 with node 0 means no target is chosen. Automatic
            // selection of the only drive is tried first, then the drive-change flow, with the
            // values re-read after each step; if they are still (0, 0) the user is informed and
            // nothing is copied.
            if (this.AppSettingsProvider?.Version == DriveUserVersion.Pro && this.Channel == 0 && this.DriveNode == 0)
            {
                view.SelectTheOnlyDrive();

                if (this.Channel == 0 && this.DriveNode == 0)
                {
                    view.DriveChange();

                    if (this.Channel == 0 && this.DriveNode == 0)
                    {
                        MessageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(this.LocalizationProvider?.GetTranslation("LocalizationParameterBrowserfile_copyofflinevalues_title_information"), this.LocalizationProvider?.GetTranslation("LocalizationCommon_Information"), new Guid("dd2e9d07-bc0f-4d69-938e-bec85571a575"), MessageBoxButton.OK, null!, null!, ContentDisplayMethod.ScrollableMessage, null!, null!, null!), (System.Collections.Generic.IList<TaskResult>)null, null!);
                        return;
                    }
                }
            }

            // This flag is set by RefreshButtons from IsTransferToDriveEnabled, so a blocked
            // transfer only shows an information dialog.
            if (!this.ParameterBrowserView.IsTransferToDriveEnabled)
            {
                MessageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(this.LocalizationProvider?.GetTranslation("LocalizationParameterBrowserfile_copyofflinevalues_additional_info"), this.LocalizationProvider?.GetTranslation("LocalizationCommon_Information"), new Guid("dd2e9d07-bc0f-4d69-938e-bec85571a576"), MessageBoxButton.OK, null!, null!, ContentDisplayMethod.ScrollableMessage, null!, null!, null!), (System.Collections.Generic.IList<TaskResult>)null, null!);
                return;
            }

            // For example, channel 2 and node 5 give the address "(2, 5)".
            this.DriveParameterSource!.DriveProperties.Address = string.Concat("(", this.Channel.ToString(), ", ", this.DriveNode.ToString(), ")");

            var restoreBackup = this.UnityContainer.Resolve<RestoreBackup>();

            // In the Entry version the Bluetooth server replaces ServerInstance whenever a
            // Bluetooth drive is active, and channel and node are passed explicitly. Other
            // versions pass null for both and always use ServerInstance.
            if (this.AppSettingsProvider?.Version == DriveUserVersion.Entry)
            {
                IServer? server = this.ServerInstance;

                if (this.bluetoothConnection?.ActiveDrive is object)
                {
                    server = this.bluetoothConnection?.ServerInstance!;
                }

                restoreBackup.Restore(server, this.fileName, this.DriveParameterSource, null!, false, this.Channel, this.DriveNode); 
            }
            else
            {
                restoreBackup.Restore(this.ServerInstance, this.fileName, this.DriveParameterSource, null!, false, null, null);
            }
        }

        protected override void ParameterBrowserView_SaveParameterSource(object? sender, EventArgs e)
        {
            this.SaveParameterSource(null!, false);
        }

        /// <summary>
        /// Only non-null arguments change the target; InitDrive then refreshes the buttons and
        /// rebinds the offline user set to the same file.
        /// </summary>
        protected override void ParameterBrowserView_ChangeDriveTarget(object? sender, ChangeDriveEventArgs e)
        {
            if (e != null)
            {
                this.Channel = e.Channel;
                this.DriveNode = e.Node;
                this.InitDrive();
            }
        }

        protected override void OnUserSetViewModel_SourceConnectionChanged(object sender, Lib.Events.ConnectionChangedEventArgs e)
        {
            // ConnectedStatusChanged reloads parameters on the thread pool. ConnectionShutdown
            // stops polling and disables the view through a synchronous dispatcher Invoke, but
            // only while a view exists.
            if (e?.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                // Reloading the Parameters has to Be asynchronous to not block the connection process
                Task.Run(this.ReloadParametersAsync);
            }
            else if (e?.EventType == ConnectionEventType.ConnectionShutdown && this.ParameterBrowserView != null)
            {
                this.DispatcherProxy.Invoke(() =>
                {
                    this.ParameterBrowserView.StopPollingParameters();
                    this.ParameterBrowserView.IsEnabled = false;
                }); 
            }
        }

        /// <summary>
        /// RefreshButtons is queued with BeginInvoke so InitDrive can run from any thread without
        /// waiting; the null-forgiving operator assumes a parameter source is already loaded.
        /// </summary>
        protected override void InitDrive()
        {
            this.DispatcherProxy.BeginInvoke(this.RefreshButtons);
            this.offlineUserSetViewModel.SetParameterSource(this.DriveParameterSource!, this.fileName);
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            if (this.ParameterBrowserView != null)
            {
                this.ParameterBrowserView.ChangeDriveVisibility = System.Windows.Visibility.Visible;
                this.ParameterBrowserView.IsOfflineValueColumnVisible = false;
                this.ParameterBrowserView.IsDownloadToDriveButtonVisible = true;
                this.ParameterBrowserView.ChangeDriveVisibility = System.Windows.Visibility.Visible;
                this.ParameterBrowserView.CanChangeDrive = true;
                this.ParameterBrowserView.AllowDrop = false;
                this.ParameterBrowserView.IsCopyEnabled = true;
            }
        }

        /// <summary>
        /// For both the transfer and save buttons, the enabled state comes from an accessibility
        /// check. The tooltip shows the normal localized text when the action is accessible and the
        /// check's description otherwise.
        /// </summary>
        protected override void RefreshButtons()
        {
            DriveAccessibility transferAccessibility = this.IsTransferToDriveEnabled();
            this.ParameterBrowserView.IsTransferToDriveEnabled = transferAccessibility.IsAccessible;
            this.ParameterBrowserView.TransferToDriveTooltip = transferAccessibility.IsAccessible
                ? this.LocalizationProvider?.GetTranslation("LocalizationParameterBrowserView_TransferToDriveTooltip")
                : transferAccessibility.Description;

            DriveAccessibility saveAccessibility = this.IsSaveParameterEnabled();
            this.ParameterBrowserView.IsSaveParameterEnabled = saveAccessibility.IsAccessible;
            this.ParameterBrowserView.SaveParameterTooltip = saveAccessibility.IsAccessible
                ? this.LocalizationProvider?.GetTranslation("LocalizationParameterBrowserView_SaveParameterTooltip")
                : saveAccessibility.Description;
        }

        /// <summary>
        /// Returns true only when loading and reloading succeed. It returns false with no
        /// repository, with a null load result, or after an exception, which is logged and shown in
        /// a dialog. fileName is updated last, so a failure keeps the previous path even though
        /// DriveParameterSource may already be replaced.
        /// </summary>
        public bool OpenFromFile(string filepath)
        {
            if (this.Repository != null)
            {
                try
                {
                    this.DriveParameterSource = this.Repository.Load(new System.IO.FileInfo(filepath));

                    if (this.DriveParameterSource == null)
                    {
                        return false;
                    }

                    this.offlineUserSetViewModel.SetParameterSource(this.DriveParameterSource, filepath);

                    // Upper-casing with the invariant culture makes the kind comparison
                    // case-insensitive; these two kinds hide the drive-change control. A null Kind
                    // throws, which the catch turns into a false result.
                    var kind = this.DriveParameterSource.DriveProperties.Kind.ToUpperInvariant();
                    if (kind == "ACS880" || kind == "BEC880")
                    {
                        this.ParameterBrowserView.ChangeDriveVisibility = System.Windows.Visibility.Hidden;
                    }

                    this.ReloadParameters(null);
                    // Calls the filter handler as if filtering were off with an empty search word,
                    // so the newly loaded parameters start from that state.
                    this.ParameterBrowserViewFilterStatusChanged(this, new ParameterFilterEventArgs { IsFiltering = false, SearchWord = string.Empty });
                    this.fileName = filepath;

                    return true;
                }
                catch (Exception e)
                {
                    this.Logger.Error("An error occurred while opening from file: " + e.Message);
                    MessageWindowService.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(this.LocalizationProvider!.GetTranslation("LocalizationParameterBrowserfile_openFromFileFailed_title"), this.LocalizationProvider!.GetTranslation("LocalizationCommon_Information"), new Guid("D050E310-4704-4BC4-A5A7-9BA43308F7AC"), MessageBoxButton.OK, null!, null!, ContentDisplayMethod.ScrollableMessage, null!, null!, null!), (System.Collections.Generic.IList<TaskResult>)null, null!);
                }
            }

            return false;
        }

        /// <summary>
        /// Snapshot of the file path, visible columns and invisibility flag, with DataSourceType
        /// fixed at 1, serialized through ClassSerializer.
        /// </summary>
        public string? SerializedState
        {
            get
            {
                var state = new ParameterBrowserState
                {
                    DataSourceType = 1,
                    Identifier = this.fileName,
                    VisibleColumns = this.ParameterBrowserView.VisibleColumns,
                    IsViewInvisible = this.IsViewInvisible
                };

                return ClassSerializer.Serialize(state);
            }
        }

        public bool IsViewInvisible { get => this.isViewInvisible; set => this.isViewInvisible = value; }

        /// <summary>
        /// Always returns null. When the dialog is confirmed, fileName takes the chosen path before
        /// OpenFromFile runs, so it keeps that path even if opening fails, and the view is
        /// activated in either case.
        /// </summary>
        public object? Reload()
        {
            var openFileDialog = new OpenFileDialog();

            // Dialog filters alternate label and pattern separated by "|", giving three entries
            // for the *.cso, *.cdf and *.pcs patterns.
            openFileDialog.Filter = string.Concat(
                this.LocalizationProvider!.GetTranslation("LocalizationParameterBrowserView_Common_OpenFilter"),
                "|*.cso|",
                this.LocalizationProvider!.GetTranslation("LocalizationParameterBrowserView_OpenFilter_NonSigned"),
                "|*.cdf|",
                this.LocalizationProvider!.GetTranslation("LocalizationParameterBrowserView_OpenFilter_Improper"),
                "|*.pcs");

            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;

            if (openFileDialog.ShowDialog() == true)
            {
                this.fileName = openFileDialog.FileName;

                this.OpenFromFile(this.fileName);
                this.View!.IsActive = true;
            }

            return null;
        }

        /// <summary>
        /// The handler is detached and the source dropped before base disposal, so
        /// IsModelInitialized reports false afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.DriveParameterSource != null)
            {
                this.DriveParameterSource.ConnectionChanged -= this.OnDriveParameterSourceConnectionChanged;
                this.DriveParameterSource = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A connection change on the parameter source queues a button refresh on the UI thread
        /// without blocking the raising thread.
        /// </summary>
        private void OnDriveParameterSourceConnectionChanged(object? sender, Lib.Events.ConnectionChangedEventArgs e)
        {
            this.DispatcherProxy.BeginInvoke(this.RefreshButtons);
        }
    }
}
