/*
 * Restores a drive's parameter backup from a compressed backup file, with an item preview and a
 * separate path that writes macro files. Each entry point resolves a channel and node, builds its
 * own BackupRestore with those values and the configured timeout, and looks up the drive on the
 * server. It refuses to go on when the drive is running or is reached through a COMDTW adapter and
 * is not local. It then checks the backup's product code, type and firmware against the drive
 * through CheckFirmwareDecrement, with server polling stopped until the restore ends. The two UI
 * entry points run the restore on a background worker behind a progress dialog. The third runs it
 * on a worker the caller supplies and returns a ProgressState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Backup;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Properties;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;
using Core.Properties;
using Core.UserAuthentication;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Common
{
    /// <summary>
    /// Keeps no state between calls beyond the injected services, so one instance can serve many
    /// restores; every restore builds a new BackupRestore and captures its own locals in the worker
    /// closures.
    /// </summary>
    public class RestoreBackup
    {
        #region Private Members

        /// <summary>
        /// Passed to every BackupRestore this class builds, together with the logger, localization
        /// provider and timeout.
        /// </summary>
        private readonly IBackupFileItemFactory _backupFileItemFactory;
        /// <summary>
        /// Reads the compressed backup file; its overload with an out string supplies the product
        /// code string that CheckFirmwareDecrement parses.
        /// </summary>
        private readonly IBackupFileItemsReader _backupFileItemsReader;
        /// <summary>
        /// Used only to resolve IServer for the overloads that do not receive a server.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly ICoreSettings _coreSettings;
        /// <summary>
        /// Tells whether the drive's properties belong to a COMDTW adapter, which is one of the
        /// reasons a restore is refused.
        /// </summary>
        private readonly IDriveAdapterContainer _driveAdapterContainer;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;
        /// <summary>
        /// DenyAssign is called with this instance before a UI restore's worker starts, and
        /// DenyRelease is called when the worker completes or starting it fails.
        /// </summary>
        private readonly ILogOnOffPrivilegeResolver _logOnOffPrivilegeResolver;
        
        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Restore backup ctor.
        /// </summary>
        /// <param name="backupFileItemFactory"><see cref="IBackupFileItemFactory" /></param>
        /// <param name="backupFileItemsReader"><see cref="IBackupFileItemsReader" /></param>
        /// <param name="logger"> <see cref="ICustomLogger"/></param>
        /// <param name="eventAggregator"><see cref="IEventAggregator"/></param>
        /// <param name="localizationProvider"><see cref="ILocalizationProvider"/></param>
        /// <param name="container"><see cref="IUnityContainer"/></param>
        /// <param name="driveAdapterContainer"><see cref="IDriveAdapterContainer"/></param>
        /// <param name="logOnOffPrivilegeResolver"><see cref="ILogOnOffPrivilegeResolver"/></param>
        /// <param name="coreSettings"><see cref="ICoreSettings"/></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestoreBackup(ICustomLogger logger, IEventAggregator eventAggregator, IBackupFileItemFactory backupFileItemFactory,
            IBackupFileItemsReader backupFileItemsReader, ILocalizationProvider localizationProvider,
            IUnityContainer container, IDriveAdapterContainer driveAdapterContainer, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver,
            ICoreSettings coreSettings)
        {
            _container = container;
            _backupFileItemsReader = backupFileItemsReader;
            _logger = logger;
            _driveAdapterContainer = driveAdapterContainer;
            _coreSettings = coreSettings;
            _localizationProvider = localizationProvider;
            _backupFileItemFactory = backupFileItemFactory;
            _eventAggregator = eventAggregator;
            _logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Backup get items.
        /// </summary>
        /// <param name="file">Backup file.</param>
        /// <param name="server">IServer object.</param>
        /// <param name="paramSource">IDriveParameterSource object.</param>
        /// <param name="channel">Channel number.</param>
        /// <param name="node">Node number.</param>
        /// <returns>Backup items.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BackupFileItem> GetBackupItems(string file, IServer server,
            IDriveParameterSource paramSource,
            int? channel = null, int? node = null)
        {
            // A null list means the file could not be read, and it is passed on to the caller as
            // null rather than as an empty list.
            List<BackupFileItem> fileItems = _backupFileItemsReader.ReadFromCompressedFile(file);

            if (fileItems == null)
            {
                return null;
            }

            OpcAddress address;

            // The explicit channel and node are used only when both are given; otherwise the
            // drive's own address string is parsed. For example, channel 2 and node 5 build the
            // address "ch2nd5.i".
            if (channel.HasValue && node.HasValue)
                address = new OpcAddress("ch" + channel + "nd" + node + ".i");
            else
                address = new OpcAddress(paramSource.DriveProperties.Address);

            // Channel and node are cast to byte for BackupRestore, so any value above 255 wraps
            // around.
            BackupRestore restorer = new BackupRestore(server, _backupFileItemFactory,
                _logger, _localizationProvider, _coreSettings.BackupTimeout, (byte)address.Channel, (byte)address.Node);

            // Passing null as the second argument means no selection has been made yet; the result
            // is whatever the restorer reports as supported for this drive.
            return restorer.GetSupportedItems(fileItems, null);
        }

        /// <summary>
        /// Start Restoring.
        /// </summary>
        /// <param name="server"> <see cref="IServer" /> object.</param>
        /// <param name="filePath">Backup file location on the disk.</param>
        /// <param name="paramSource">Restore params source where addresses can be found.</param>
        /// <param name="selectedItems">List of <see cref="BackupFileItem"/> selected items.</param>
        /// <param name="advanced">Show advanced details or not.</param>
        /// <param name="channel">Channel, if not set restore via driveparameter source.</param>
        /// <param name="node">Node, if not set restore via driveparameter source.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Restore(IServer server, string filePath, IDriveParameterSource paramSource, List<BackupFileItem> selectedItems, bool advanced, int? channel = null, int? node = null)
        {
            // Set on the worker thread and read in the completion handler; an empty value means no
            // report window is shown.
            var restoreReport = string.Empty;

            OpcAddress address;

            // The address is resolved the same way as in GetBackupItems: explicit channel and node
            // only when both are present.
            if (channel.HasValue && node.HasValue)
                address = new OpcAddress("ch" + channel + "nd" + node + ".i");
            else
                address = new OpcAddress(paramSource.DriveProperties.Address);

            BackupRestore restorer = new BackupRestore(server, _backupFileItemFactory, _logger, _localizationProvider,
                _coreSettings.BackupTimeout, (byte)address.Channel, (byte)address.Node);

            IDeviceDrive opcDrive = server.GetDrive(address.Channel, address.Node);

            // With no drive at that address, the method returns without a message and without
            // touching polling or privileges.
            if (opcDrive == null)
                return;

            // Starts as allowed. Each branch below clears it and also prepares the localized
            // title, text and button caption for the warning.
            var hasPermission = true;
            string translation = string.Empty;
            string tiWarning = string.Empty;
            string title = string.Empty;
            // A running drive is always blocked, whatever adapter it uses.
            if (opcDrive.IsRunning)
            {
                hasPermission = false;
                translation = _localizationProvider.GetTranslation("MessageWarning");
                tiWarning = _localizationProvider.GetTranslation("WarningDriveOn");
                tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                title = _localizationProvider.GetTranslation("TitleWarning");
            }
            else if (_driveAdapterContainer.ItemExist(opcDrive.GetParameterSource().DriveProperties, null, CommunicationAdapterType.COMDTW) && !opcDrive.IsLocal && !Helpers.OfflineDriveRegexMatch(opcDrive.GetParameterSource().DriveProperties.ChannelAddress))
            {
                hasPermission = false;
                // The product family only decides which warning text is shown; the restore is
                // blocked either way.
                if (IsAcqAchProductFamily(opcDrive))
                {
                    translation = _localizationProvider.GetTranslation("MessageWarning");
                    tiWarning = _localizationProvider.GetTranslation("TextWarningDeviceDisabled");
                    tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                    title = _localizationProvider.GetTranslation("TitleWarningDeviceDisabled");
                }
                else
                {
                    translation = _localizationProvider.GetTranslation("MessageWarning");
                    tiWarning = _localizationProvider.GetTranslation("TextWarningTransfer");
                    tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                    title = _localizationProvider.GetTranslation("TitleWarningTransfer");
                }
            }

            if (!hasPermission)
            {
                // These 300 by 300 values remain the dialog size only when there is no warning
                // text to measure.
                var width = 300d;
                var height = 300d;
                if (!string.IsNullOrEmpty(tiWarning))
                {
                    // Measures the rendered size of the warning text so the dialog fits it, and
                    // overwrites both defaults.
                    Core.Lib.Extensions.ExtensionMethods.GetStringDrawingSize(tiWarning, out width, out height);
                }

                TorvimexMessageBox messageBox = new TorvimexMessageBox
                {
                    DialogTitle = title,
                    DialogOkButtonText = translation,
                    ShowButtons = DialogEnums.ButtonShowType.Ok,
                    MessageText = tiWarning,
                    DialogHeight = Convert.ToInt32(height),
                    DialogWidth = Convert.ToInt32(width)
                };
                messageBox.ShowDialog();
                // A blocked restore ends after the user confirms the warning, before any dialog,
                // worker or polling change.
                return;
            }

            // The dialog is created before the worker starts, so both the completion handler and
            // the cancel procedure can close it.
            var progressDialog = new ProgressDialog(false, _localizationProvider) { Description = Environment.NewLine + _localizationProvider.GetTranslation("MessageBackupRestored"), CancelButtonVisibility = Visibility.Visible, ProgressBarVisibility = Visibility.Visible };
            progressDialog.CreateCustomWindow();

            try
            {
                var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                // Runs off the UI thread. Every early return below still raises
                // RunWorkerCompleted, so the cleanup in that handler runs on every exit path.
                worker.DoWork += (s, e) =>
                {
                    // Announces the start of the restore for this channel and node; the completion
                    // handler publishes the matching event with IsInProgress false.
                    BackupOrRestoreInProgressEvent startedEvent = _eventAggregator.GetEvent<BackupOrRestoreInProgressEvent>();
                    var startedEventArgs = new BackupOrRestoreInProgressEventArgs();
                    startedEventArgs.IsInProgress = true;
                    startedEventArgs.Channel = address.Channel;
                    startedEventArgs.Node = address.Node;
                    startedEvent.Publish(startedEventArgs);

                    _logger.Info("Backup/Restore: Restoring firmware backup from " + filePath);

                    var computeHash = string.Empty;
                    // The file is read again here instead of reusing the preview list. The out
                    // string carries the product code that the firmware check needs.
                    var backupItemList = _backupFileItemsReader.ReadFromCompressedFile(filePath, out computeHash);

                    if (backupItemList == null || worker.CancellationPending)
                    {
                        return;
                    }

                    // If the product code or type does not match, or the user declines a firmware
                    // mismatch, the restore stops here with no report.
                    if (!CheckFirmwareDecrement(computeHash, opcDrive))
                    {
                        return;
                    }

                    // Cancellation is checked again because the firmware check can wait on a user
                    // prompt.
                    if (worker.CancellationPending)
                    {
                        return;
                    }

                    // Only the report text (Item1) is kept; the restore state in Item2 is not used
                    // on this path.
                    restoreReport = restorer.RunRestore(backupItemList, worker, selectedItems, advanced).Item1;
                };

                // BackgroundWorker raises this on the synchronization context that started it, so
                // the UI calls below run on the UI thread when the restore was started from there.
                worker.RunWorkerCompleted += (s, e) =>
                {
                    // Releases the assignment made before the worker started, whether the restore
                    // succeeded, failed or was canceled.
                    _logOnOffPrivilegeResolver.DenyRelease(this);

                    // An exception thrown in DoWork arrives here as e.Error; it is logged, and the
                    // remaining cleanup still runs.
                    if (e.Error != null)
                    {
                        _logger.Error("Backup/Restore: Restore failed. " + e.Error.Message);
                    }

                    BackupOrRestoreInProgressEvent inProgress = _eventAggregator.GetEvent<BackupOrRestoreInProgressEvent>();
                    var completedEventArgs = new BackupOrRestoreInProgressEventArgs();
                    completedEventArgs.IsInProgress = false;
                    completedEventArgs.Channel = address.Channel;
                    completedEventArgs.Node = address.Node;
                    inProgress.Publish(completedEventArgs);

                    progressDialog.CloseCustomWindow();
                    // Undoes the StopPollingItems call made before the worker started.
                    server.ResumePollingItems();

                    if (!string.IsNullOrEmpty(restoreReport))
                    {
                        new RestoreReport(restoreReport).Show();
                    }
                };

                // Cancelling only requests a stop, which DoWork sees at its next
                // CancellationPending check or inside RunRestore. The completion handler still
                // runs afterwards, so closing the window and resuming polling happen in both
                // places.
                progressDialog.CancelProcedure = () =>
                {
                    worker.CancelAsync();
                    progressDialog.CloseCustomWindow();
                    server.ResumePollingItems();
                };

                // Polling is stopped before the worker starts so that it stays paused for the
                // whole restore; it resumes in the completion handler or in the cancel procedure.
                server.StopPollingItems();

                _logOnOffPrivilegeResolver.DenyAssign(this);

                // Returns at once; the restore continues in the background after Restore has
                // returned.
                worker.RunWorkerAsync();
            }
            catch
            {
                // Reached only when something throws after DenyAssign and before the worker
                // starts, so the assignment does not stay in place.
                _logOnOffPrivilegeResolver.DenyRelease(this);
            }
        }

        /// <summary>
        /// Start restoring.
        /// </summary>
        /// <param name="filePath">Backup file location on the disk.</param>
        /// <param name="selectedItems">List of <see cref="BackupFileItem"/> selected items.</param>
        /// <param name="advanced">Show advanced details or not.</param>
        /// <param name="channel">Channel.</param>
        /// <param name="node">Node.</param>
        /// <returns>Restore returns success or failure</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Restore(string filePath, List<BackupFileItem> selectedItems, bool advanced, int channel, int node,
            MemoryStream macroUFF = null, bool restoreMacroOnly = false, byte[] macroLangFile = null)
        {
            // Returns -1 on failure and 0 otherwise. A file path is needed unless only the macro
            // is being restored.
            var restoreReport = string.Empty;
            if (!restoreMacroOnly && string.IsNullOrEmpty(filePath))
            {
                _logger.Error("Backup/Restore: Backup file does not exist or file is missing.");
                return -1;
            }

            // The server comes from the container, not from a parameter. If it cannot be resolved
            // as an IServer, the method fails before any dialog is shown.
            if (!(_container.Resolve(typeof(IServer)) is IServer server))
            {
                _logger.Error("Backup/Restore: Server Object cannot be null.");
                return -1;
            }

            int retval = -1;
            // The address is always built from the explicit channel and node, for example
            // "ch1nd3.i" for channel 1 and node 3.
            OpcAddress address = new OpcAddress("ch" + channel + "nd" + node + ".i");

            if (!restoreMacroOnly)
            {
                BackupRestore restorer = new BackupRestore(
                    server, _backupFileItemFactory, _logger, _localizationProvider, _coreSettings.BackupTimeout,
                    (byte)address.Channel, (byte)address.Node);

                IDeviceDrive opcDrive = server.GetDrive(address.Channel, address.Node);

                if (opcDrive == null)
                    return -1;

                // Here a true value means a warning applies and the restore is blocked. The
                // opposite sense of the first overload applies here.
                var hasPermission = false;
                string translation = string.Empty;
                string tiWarning = string.Empty;
                string title = string.Empty;
                if (opcDrive.IsRunning)
                {
                    hasPermission = true;
                    translation = _localizationProvider.GetTranslation("MessageWarning");
                    tiWarning = _localizationProvider.GetTranslation("WarningDriveOn");
                    tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                    title = _localizationProvider.GetTranslation("TitleWarning");
                }
                else if (_driveAdapterContainer.ItemExist(opcDrive.GetParameterSource().DriveProperties, null, CommunicationAdapterType.COMDTW) && !opcDrive.IsLocal)
                {
                    hasPermission = true;
                    if (IsAcqAchProductFamily(opcDrive))
                    {
                        translation = _localizationProvider.GetTranslation("MessageWarning");
                        tiWarning = _localizationProvider.GetTranslation("TextWarningDeviceDisabled");
                        tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                        title = _localizationProvider.GetTranslation("TitleWarningDeviceDisabled");
                    }
                    else
                    {
                        translation = _localizationProvider.GetTranslation("MessageWarning");
                        tiWarning = _localizationProvider.GetTranslation("TextWarningTransfer");
                        tiWarning = tiWarning.Replace("<BR>", Environment.NewLine);
                        title = _localizationProvider.GetTranslation("TitleWarningTransfer");
                    }
                }

                // A blocked restore shows the sized warning dialog and returns -1 before polling
                // is stopped or privileges are assigned.
                if (hasPermission)
                {
                    var width = 300d;
                    var height = 300d;
                    if (!string.IsNullOrEmpty(tiWarning))
                    {
                        Core.Lib.Extensions.ExtensionMethods.GetStringDrawingSize(tiWarning, out width, out height);
                    }

                    TorvimexMessageBox messageBox = new TorvimexMessageBox
                    {
                        DialogTitle = title,
                        DialogOkButtonText = translation,
                        ShowButtons = DialogEnums.ButtonShowType.Ok,
                        MessageText = tiWarning,
                        DialogHeight = Convert.ToInt32(height),
                        DialogWidth = Convert.ToInt32(width)
                    };
                    messageBox.ShowDialog();
                    return -1;
                }

                var progressDialog = new ProgressDialog(false, _localizationProvider) { Description = Environment.NewLine + _localizationProvider.GetTranslation("MessageBackupRestored"), CancelButtonVisibility = Visibility.Visible, ProgressBarVisibility = Visibility.Visible };
                progressDialog.CreateCustomWindow();
                var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                worker.DoWork += (s, e) =>
                {
                    List<BackupFileItem> backupItemList = null;
                    var computeHash = string.Empty;

                    // A blank path leaves the list null, and the following check then ends the
                    // worker.
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        _logger.Info("Backup/Restore: Restoring firmware backup from " + filePath);
                        backupItemList = _backupFileItemsReader.ReadFromCompressedFile(filePath, out computeHash);
                    }

                    // An empty product code string also ends the worker here, before
                    // CheckFirmwareDecrement would reject it.
                    if (backupItemList == null || string.IsNullOrWhiteSpace(computeHash) || worker.CancellationPending)
                    {
                        retval = -1;
                        return;
                    }

                    if (!CheckFirmwareDecrement(computeHash, opcDrive))
                    {
                        return;
                    }

                    if (worker.CancellationPending)
                    {
                        retval = -1;
                        return;
                    }

                    // As in the first overload, only the report text is kept and shown after
                    // completion.
                    restoreReport = restorer.RunRestore(backupItemList, worker, selectedItems, advanced).Item1;
                };

                worker.RunWorkerCompleted += (s, e) =>
                {
                    // Runs after Restore has already returned, so the assignment to retval here
                    // does not change the value the caller received.
                    _logOnOffPrivilegeResolver.DenyRelease(this);
                    retval = 0;
                    progressDialog.CloseCustomWindow();
                    server.ResumePollingItems();

                    if (!string.IsNullOrEmpty(restoreReport))
                    {
                        new RestoreReport(restoreReport).Show();
                    }
                };

                progressDialog.CancelProcedure = () =>
                {
                    worker.CancelAsync();
                    progressDialog.CloseCustomWindow();
                    server.ResumePollingItems();
                };

                // Stop polling, assign, then start the worker: the same order as the first
                // overload, so the completion handler can undo both steps.
                server.StopPollingItems();

                _logOnOffPrivilegeResolver.DenyAssign(this);

                worker.RunWorkerAsync();
                // The method returns while the worker runs, so the restore having started is the
                // success reported here; its progress dialog and report show how it ends.
                retval = 0;
            }
            else
            {
                // The macro path skips the running and adapter checks, the dialogs and the worker;
                // the result depends only on whether both files are written.
                if (RestoreMacro(macroUFF, macroLangFile, channel, node))
                {
                    retval = 0;
                }
                else
                {
                    retval = -1;
                }
            }

            return retval;
        }

        /// <summary>
        /// Start the restore process.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="filePath">The UFF file path.</param>
        /// <param name="worker">The back ground worker.</param>
        /// <returns>Restore progress state.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressState Restore(IServer server, IUiDrive drive, string filePath, BackgroundWorker worker)
        {
            // Returns Failed before any server call for a missing drive or worker, so polling is
            // never stopped on these paths.
            if (drive == null)
            {
                return ProgressState.Failed;
            }

            if (worker == null)
            {
                return ProgressState.Failed;
            }

            // Progress is reported only when the caller's worker allows it; calling ReportProgress
            // otherwise would throw InvalidOperationException.
            if (worker.WorkerReportsProgress)
            {
                worker.ReportProgress(0, _localizationProvider.GetTranslation("TextRestoringBackup"));
            }

            // The drive's channel and node are cast to byte here in the same way as in the other
            // overloads.
            BackupRestore restorer = new BackupRestore(server, _backupFileItemFactory, _logger,
              _localizationProvider, _coreSettings.BackupTimeout, (byte)drive.Channel, (byte)drive.DriveNode);

            IDeviceDrive opcDrive = server.GetDrive(drive.Channel, drive.DriveNode);

            if (opcDrive == null)
            {
                return ProgressState.Failed;
            }

            // A running drive, or a non-local drive on a COMDTW adapter, fails without any dialog
            // because this overload shows no UI of its own apart from the firmware prompts.
            if (opcDrive.IsRunning)
            {
                return ProgressState.Failed;
            }

            if (_driveAdapterContainer.ItemExist(drive.DriveProperties, null, CommunicationAdapterType.COMDTW) && !opcDrive.IsLocal)
            {
                return ProgressState.Failed;
            }

            _logger.Debug("Backup/Restore: Drive is ready for restore.");
            // Stopped only after every early return, so the finally block below is the single
            // place that resumes polling.
            server.StopPollingItems();

            // Starts as Failed, so an exception thrown inside the try leaves nothing assigned;
            // polling is still resumed and the exception propagates.
            ProgressState state = ProgressState.Failed;

            try
            {
                _logger.Info("Backup/Restore: Restoring firmware backup from " + filePath);

                string computeHash = string.Empty;
                var backupItemList = _backupFileItemsReader.ReadFromCompressedFile(filePath, out computeHash);

                if (backupItemList == null)
                {
                    state = ProgressState.Failed;
                }
                else if (worker.CancellationPending)
                {
                    state = ProgressState.Canceled;
                }
                else if (!CheckFirmwareDecrement(computeHash, opcDrive))
                {
                    state = ProgressState.Failed;
                }
                else if (worker.CancellationPending)
                {
                    _logger.Debug("Backup/Restore: Restore canceled.");
                    state = ProgressState.Canceled;
                }
                else
                {
                    // With a null selection and advanced set to false, the restore runs over the
                    // whole list read from the file.
                    var result = restorer.RunRestore(backupItemList, worker, null, false);

                    if (worker.WorkerReportsProgress)
                    {
                        worker.ReportProgress(100);
                    }

                    _logger.Debug(result.Item1);
                    // The state returned by the restorer becomes this method's result, and its
                    // report text is only logged.
                    state = result.Item2;
                }
            }
            finally
            {
                server.ResumePollingItems();
            }

            return state;
        }

        /// <summary>
        /// Is ACQ/ACH Product Family.
        /// </summary>
        /// <param name="drive">IBaseDrive</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal static bool IsAcqAchProductFamily(IBaseDrive drive)
        {
            // Returns true when the drive's ProductFamily string contains either of the two family
            // markers checked below. A null drive or an empty family string gives false.
            bool result = false;
            var json = string.Empty;

            if (drive == null)
            {
                return result;
            }

            json = drive.ProductFamily;

            if(string.IsNullOrEmpty(json))
            {
                return result;
            }

            if(json.Contains("Hubble700"))
            {
                return true;
            }

            if(json.Contains("Hubble710"))
            {
                result = true;
            }

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns false to stop a restore. It stops when the product code or the product type
        /// differs, and when the firmware differs and the user answers No. The expected string has
        /// at least three '_'-separated parts: a code beginning with four decimal digits, a product
        /// type, and a firmware version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckFirmwareDecrement(string backupFileProductCode, IDeviceDrive opcDrive)
        {
            // An empty product code string fails without a message box, so the user sees no reason
            // on this path.
            if (string.IsNullOrEmpty(backupFileProductCode))
            {
                return false;
            }

            if (opcDrive == null)
            {
                return false;
            }

            var deviceInfo = opcDrive.GetDeviceInfo(DevInfoCode.PRD_MRPCODE);

            if (deviceInfo == null)
            {
                return false;
            }

            // The drive's product code is the upper 16 bits of the MRP code value. For example, a
            // value of 0x00640000 shifts to 0x0064, which is 100.
            var productCode = (ushort)(Convert.ToUInt32(deviceInfo.Value) >> 16);
            var backupFileProductNo = backupFileProductCode.Split('_');
            var backupFileCode = backupFileProductNo[0];
            // The first four characters of the file's code are parsed as a decimal number. With
            // the example above, a code starting with "0100" gives 100 and matches; any non-digit
            // there makes Convert throw.
            var backupFileMajorCode = Convert.ToUInt16(backupFileCode.Substring(0, 4));

            if (productCode != backupFileMajorCode)
            {
                var message = _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidCode") +
                    Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType1") + " " + string.Format("{0}", deviceInfo.Value) +
                    Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType2") + " " + backupFileCode;
                _logger.Warn(message);
                // Both mismatch cases block with an OK-only message box, and the restore cannot go
                // on.
                MessageBox.Show(message, _localizationProvider.GetTranslation("TitleRestoreUffDecrementInvalidType"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            var deviceProductType = opcDrive.GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString;
            var backupFileProductType = backupFileProductNo[1];

            // The product type is compared without regard to case, so "ab" and "AB" match.
            if (!string.Equals(deviceProductType, backupFileProductType, StringComparison.OrdinalIgnoreCase))
            {
                var message = _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType") +
                    Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType1") + " " + deviceProductType +
                    Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType2") + " " + backupFileProductType;
                _logger.Warn(message);
                MessageBox.Show(message, _localizationProvider.GetTranslation("TitleRestoreUffDecrementInvalidType"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Only the major version is compared. A device string "7 xyz" gives "7", and a file
            // part "7.2.1" gives "7"; these match and the method returns true without asking.
            var deviceFirmwareVersion = opcDrive.GetDeviceInfo(DevInfoCode.SW_VERSION_FW).ValueString.Split(' ')[0];
            var backupFileFirmwareVersion = backupFileProductNo[2].Split('.')[0];

            if (string.Equals(deviceFirmwareVersion, backupFileFirmwareVersion, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            var message1 = _localizationProvider.GetTranslation("MessageRestoreUffDecrement") +
                Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType1") + " " + deviceFirmwareVersion +
                Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidType2") + " " + backupFileFirmwareVersion +
                Environment.NewLine + _localizationProvider.GetTranslation("MessageRestoreUffDecrementInvalidCode1");
            _logger.Warn(message1);
            // A different major version is not an error in itself: answering Yes returns true and
            // the restore goes ahead.
            var result = MessageBox.Show(message1, _localizationProvider.GetTranslation("TitleRestoreUffDecrement"), MessageBoxButton.YesNo, MessageBoxImage.Question);

            if(result == MessageBoxResult.No)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the macro contents to the drive as Macro.bin, then the language file as
        /// Macro.lang when one is given. Any nonzero WriteFile result fails the method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RestoreMacro(MemoryStream macroUFF, byte[] macroLangFile, int channel, int node)
        {
            if (macroUFF == null)
            {
                return false;
            }

            var server = _container.Resolve(typeof(IServer)) as IServer;

            if (server == null)
            {
                _logger.Error("Backup/Restore: Server Object cannot be null.");
                return false;
            }

            // Checks that a drive exists at the address before any file is written to it.
            if (server.GetDrive(channel, node) == null)
            {
                return false;
            }

            macroUFF.Seek(0, SeekOrigin.Begin);
            var macroData = macroUFF.ToArray();

            if (server.WriteFile(channel, node, 0, string.Empty, "Macro.bin", macroData) != 0)
            {
                return false;
            }

            // Macro.bin has already been written at this point, so a failure here returns false
            // with the binary file on the drive.
            if (macroLangFile != null && server.WriteFile(channel, node, 0, string.Empty, "Macro.lang", macroLangFile) != 0)
            {
                return false;
            }

            // The stream is closed only on success; on the failure paths above it stays open for
            // the caller.
            macroUFF.Close();

            return true;
        }

        #endregion Private Methods
    }
}
