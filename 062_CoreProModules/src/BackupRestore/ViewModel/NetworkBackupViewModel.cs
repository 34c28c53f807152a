/*
 * Drives a dialog that backs up the parameters of networked drives to zip files. Drives is filled
 * from the data source manager with active, authenticated drives whose source is not a file, and
 * the user picks entries into SelectedDrives. BackupNetwork validates the path, the drive list and
 * the worker state, opens a StepWiseProgressBar and starts a BackgroundWorker through the
 * dispatcher. BackupProcedureStart then writes each selected drive in turn, and Backup_Completed
 * reports the result, releases the privilege assignment and restores the idle state. Check is the
 * shared stop routine: it first requests cancellation and then aborts the worker thread, pumping
 * messages between attempts. CanCloseWindow, read by the view through CanClose, is cleared while a
 * run is starting or running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using CorePro.Modules.BackupRestore.View;
using Core.Common;
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using static Core.Lib.Extensions.LINQExtensions;
using Core.Lib.Files;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UsageAnalytics;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Services;
using Core.Tasks;
using Core.UserAuthentication;
using Core.UserControls.Dialogs;

namespace CorePro.Modules.BackupRestore.ViewModel
{
    /// <summary>
    /// Acts as the DataContext of a MultiView and raises PropertyChanged for the WPF bindings that
    /// the constructor registers.
    /// </summary>
    public class NetworkBackupViewModel : IViewModel, IDisposable, INotifyPropertyChanged
    {
        #region Fields

        private readonly IDispatcherProxy _dispatcherProxy;
        /// <summary>
        /// Passed to BindingOperations.EnableCollectionSynchronization, so that WPF bindings take
        /// this lock when they read Drives; _lockSelectedDrives plays the same role for
        /// SelectedDrives.
        /// </summary>
        private readonly object _lockDrives;
        private readonly ILogOnOffPrivilegeResolver _logOnOffPrivilegeResolver;
        /// <summary>
        /// Check makes at most 300 abort attempts with a 200 ms sleep after each, which gives
        /// roughly 60 seconds of sleeping before it gives up.
        /// </summary>
        private readonly int _waitFinishBackgroundInterval;
        /// <summary>
        /// Check makes at most 100 CancelAsync attempts with a 200 ms sleep after each, which is
        /// roughly 20 seconds, before it moves on to aborting the thread.
        /// </summary>
        private readonly int _waitKillBackgroundInterval;
        private readonly IPumpMessage _pumpMessage;
        private readonly object _lockSelectedDrives;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        /// <summary>
        /// Created once by InitializeBackgroundWorker and set to null by ReleaseBackgroundWorker,
        /// so every user checks it for null.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private bool _isBackupButtonEnabled;
        private IParameterDataSourceManager _dataSourceManager;
        private bool _disposed;
        private ObservableCollection<IDriveParameterSource> _drives;
        private IFileNameGenerator _fileNameGenerator;
        private IFileSystem _fileSystem;
        private ILocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private IMessageWindowService _messageWindowService;
        /// <summary>
        /// Set by StartBackupWork and cleared on the dispatcher by CloseProgressWindow; the
        /// progress and status handlers write to it while a run is active.
        /// </summary>
        private StepWiseProgressBar _progressWindow;
        private ObservableCollection<IDriveParameterSource> _selectedDrives;
        private IServer _server;
        private MultiView _view;
        /// <summary>
        /// Returned by CancelAssign when a run starts and handed back to CancelRelease when the run
        /// ends, is aborted or fails to start.
        /// </summary>
        private IEventedRequest _assignRequest;
        /// <summary>
        /// Thread that is running DoWork, recorded so AbortBackgroundThread can abort it; Check,
        /// Backup_Completed and the abort handler set it back to null.
        /// </summary>
        private Thread _backgroundThread;

        #endregion

        #region Constructor

        /// <summary>
        /// Everything is wired here, but Drives stays empty until Initialize or
        /// CheckDrivesAccesibility fills it.
        /// </summary>
        public NetworkBackupViewModel(MultiView view, IParameterDataSourceManager dataSourceManager, ILocalizationProvider localizationProvider, ICustomLogger logger, IServer server, IFileNameGenerator fileNameGenerator, IFileSystem fileSystem, IMessageWindowService messageWindowService, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, IDispatcherProxy dispatcherProxy, IPumpMessage pumpMessage, IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            _lockDrives = new object();
            _lockSelectedDrives = new object();
            _logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
            _waitKillBackgroundInterval = 100;
            _waitFinishBackgroundInterval = 300;
            _pumpMessage = pumpMessage;
            _dispatcherProxy = dispatcherProxy;
            // The window can be closed while no backup is running.
            CanCloseWindow = true;

            _messageWindowService = messageWindowService;
            _fileSystem = fileSystem;
            _localizationProvider = localizationProvider;
            _logger = logger;
            _fileNameGenerator = fileNameGenerator;
            _server = server;
            _dataSourceManager = dataSourceManager;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _view = view;
            if (_view != null)
            {
                _view.DataContext = this;
                _view.IsActive = true;
                // Assigns the CanClose method rather than a value, so the view reads
                // CanCloseWindow each time it asks.
                _view.CanClose = CanClose;
            }
            _drives = new ObservableCollection<IDriveParameterSource>();
            // Bindings to Drives now lock on _lockDrives. A collection assigned later through the
            // setter is not registered in this way.
            BindingOperations.EnableCollectionSynchronization(Drives, _lockDrives);
            _selectedDrives = new ObservableCollection<IDriveParameterSource>();
            BindingOperations.EnableCollectionSynchronization(SelectedDrives, _lockSelectedDrives);
            // The SelectedDrives setter moves this handler to any replacement collection, so the
            // button state follows whichever collection is current.
            SelectedDrives.CollectionChanged += SelectedDrives_CollectionChanged;
            // Creates the worker once; this happens before any backup can be started.
            InitializeBackgroundWorker();

            // A non-null server must implement IAuthenticatedServer, or the cast throws
            // InvalidCastException. The handler rebuilds the lists whenever a drive's
            // authentication state changes.
            if (_server != null)
            {
                ((IAuthenticatedServer)_server).UserAuthenticationStateChanged += server_UserAuthenticationStateChanged;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Raised by CloseMultiWindow; Dispose drops all subscribers.
        /// </summary>
        public event EventHandler CloseWindowRequest;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The guard compares references, so assigning the same collection raises no notification.
        /// Any different instance always raises one.
        /// </summary>
        public ObservableCollection<IDriveParameterSource> Drives
        {
            get => _drives;
            set
            {
                if (_drives == value)
                {
                    return;
                }

                _drives = value;
                NotifyPropertyChanged("Drives");
            }
        }

        /// <summary>
        /// Bound to the backup button; CheckStartButton computes it and BackupNetwork clears it
        /// while a start is being validated.
        /// </summary>
        public bool IsBackupButtonEnabled
        {
            get => _isBackupButtonEnabled;
            set
            {
                if (value == _isBackupButtonEnabled)
                {
                    return;
                }
                _isBackupButtonEnabled = value;
                NotifyPropertyChanged("IsBackupButtonEnabled");
            }
        }

        /// <summary>
        /// Unhooks the old collection before hooking the new one, so a discarded collection can no
        /// longer change the button. CheckStartButton then runs, because the count may differ.
        /// </summary>
        public ObservableCollection<IDriveParameterSource> SelectedDrives
        {
            get => _selectedDrives;
            set
            {
                if (_selectedDrives == value)
                {
                    return;
                }
                if (_selectedDrives != null)
                {
                    _selectedDrives.CollectionChanged -= SelectedDrives_CollectionChanged;
                }
                _selectedDrives = value;
                if (_selectedDrives != null)
                {
                    _selectedDrives.CollectionChanged += SelectedDrives_CollectionChanged;
                }

                NotifyPropertyChanged("SelectedDrives");
                CheckStartButton();
            }
        }

        /// <summary>
        /// Always empty, so this view model saves no state.
        /// </summary>
        public string SerializedState => string.Empty;

        public IView View => _view;

        /// <summary>
        /// Assigned in InitializeBackgroundWorker. The worker posts it through the application
        /// dispatcher with the 1-based drive index and the drive count.
        /// </summary>
        private Action<int, int> HandlerParameterUpdateStarted { get; set; }

        /// <summary>
        /// Passed to ParameterWriter.BackupParametersToZip as the status callback;
        /// ReleaseBackgroundWorker sets it to null.
        /// </summary>
        private Action<string> HandlerParameterWriterTransferStatus { get; set; }

        /// <summary>
        /// Set to false while a run is being validated or running; the view reads it through
        /// CanClose.
        /// </summary>
        private bool CanCloseWindow { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Returns false for null or for a drive the selection already Contains, so adding the same
        /// drive twice changes nothing the second time. Adding a drive raises CollectionChanged and
        /// so updates the button.
        /// </summary>
        public bool AddSelectedDrive(IDriveParameterSource drive)
        {
            if (SelectedDrives.Contains(drive) || drive == null)
            {
                return false;
            }
            SelectedDrives.Add(drive);
            return true;
        }

        /// <summary>
        /// Each failed validation shows a warning, recomputes the button and allows closing again.
        /// The checks run in this order: empty path, a changed drive list (which also refreshes the
        /// lists), and Check failing to stop an earlier worker.
        /// </summary>
        public void BackupNetwork(string path)
        {
            if (_disposed)
            {
                return;
            }
            // The button is disabled and closing is blocked before validation starts, so a second
            // click or a close cannot overlap the checks.
            IsBackupButtonEnabled = false;
            CanCloseWindow = false;

            if (string.IsNullOrEmpty(path))
            {
                _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(_localizationProvider.GetTranslation("53068"), _localizationProvider.GetTranslation("0"), new Guid("70bc5643-72d8-4b89-8dcc-06ddc4dc2ed2"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
                CheckStartButton();
                CanCloseWindow = true;
                return;
            }

            // A false result has already refreshed Drives and pruned SelectedDrives, so the user
            // sees the current lists behind the warning.
            if (!CheckDrivesAccesibility())
            {
                _logger.Warn("Drive not found");
                _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(_localizationProvider.GetTranslation("52452"), _localizationProvider.GetTranslation("0"), new Guid("6af68719-cb8a-418c-95d4-d51fd0cd55e7"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
                CheckStartButton();
                CanCloseWindow = true;
                return;
            }

            // Check returns false only when a previous worker is still busy after the cancel and
            // abort attempts, or when Check throws.
            if (!Check())
            {
                // Check pumps messages through DoEvents, and the view model can be disposed during
                // that; if so, no dialog services remain to show anything.
                if (_disposed)
                {
                    return;
                }
                _logger.Warn("No drives selected for backup.");
                _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(_localizationProvider.GetTranslation("59787"), _localizationProvider.GetTranslation("0"), new Guid("eaff9b8b-ba8c-4341-85df-c172cb6b7334"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
                CheckStartButton();
                CanCloseWindow = true;
                return;
            }

            // The progress window has to exist before the worker starts, because the progress and
            // status handlers write to _progressWindow.
            StartBackupWork();
            try
            {
                // The callback handed to the resolver runs Check, which lets the resolver stop
                // this backup. The request is kept so that every end of the run can release it.
                _assignRequest = _logOnOffPrivilegeResolver.CancelAssign(GetSelectedDriveIds(), this, () => Check());
                // Closing stays blocked until Backup_Completed's finally block or the abort
                // handler sets this back to true.
                CanCloseWindow = false;
                // RunWorkerAsync is queued on the dispatcher, so the worker is started from the UI
                // thread and its completion and progress events are raised there. The catch only
                // covers CancelAssign and the queuing, because RunWorkerAsync runs later.
                _dispatcherProxy.BeginInvoke(() => _backgroundWorker.RunWorkerAsync(path), Array.Empty<object>());
            }
            catch (Exception ex)
            {
                // Releases the assignment and returns to the idle state, then shows the exception
                // message.
                _logOnOffPrivilegeResolver.CancelRelease(_assignRequest);
                ShowErrorDialog(ex.Message);
                CheckStartButton();
                CanCloseWindow = true;
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot cause a NullReferenceException.
        /// </summary>
        public void CloseMultiWindow()
        {
            var handler = CloseWindowRequest;
            handler?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Refreshes Drives, then replaces SelectedDrives with the entries that are still
        /// authenticated and present in Drives. For example, if three drives are selected and one
        /// user logs off, the new selection holds two and the analytics count is "2". A null
        /// selection skips the analytics event.
        /// </summary>
        public void Initialize()
        {
            InitializeDrives();
            if (SelectedDrives == null)
            {
                SelectedDrives = new ObservableCollection<IDriveParameterSource>();
                return;
            }
            // The setter swaps the CollectionChanged handler onto the new collection and
            // recomputes the button.
            SelectedDrives = new ObservableCollection<IDriveParameterSource>(SelectedDrives.Where(DrivesQuery));

            // The count is formatted with the invariant culture, so the analytics value does not
            // depend on the UI culture.
            _usageAnalyticsCollector.PublishEventData("VIEW_OPC_PARAM_BACKUP", _usageAnalyticsCollector.PropertiesFactory.GetCountProperty(SelectedDrives.Count.ToString(CultureInfo.InvariantCulture)), null);
        }

        /// <summary>
        /// Returns false for null or for a drive that is not selected; a successful removal updates
        /// the button through CollectionChanged.
        /// </summary>
        public bool RemoveSelectedDrive(IDriveParameterSource drive)
        {
            if (drive == null)
            {
                return false;
            }
            return SelectedDrives.Remove(drive);
        }

        /// <summary>
        /// Returns true only when a fresh query matches Drives: the same count, each drive in
        /// Drives found by Channel and DriveNode, and each selected drive still authenticated.
        /// Otherwise it refreshes both lists and returns false. For example, if Drives holds 2
        /// drives and the manager now returns 3, the result is false and Drives becomes those 3.
        /// </summary>
        protected internal bool CheckDrivesAccesibility()
        {
            var availableDataSources = GetAvailableDataSources();
            var drivesChanged = Drives.Count != availableDataSources.Count;
            if (!drivesChanged)
            {
                foreach (var drive in Drives)
                {
                    // A drive without DriveProperties counts as a change. Matching here uses
                    // Channel and DriveNode, not Address.
                    if (drive.DriveProperties == null || availableDataSources.FirstOrDefault(source => source.DriveProperties != null && source.DriveProperties.Channel == drive.DriveProperties.Channel && source.DriveProperties.DriveNode == drive.DriveProperties.DriveNode) == null)
                    {
                        drivesChanged = true;
                        break;
                    }
                }
            }
            // Every selected drive must implement IAuthenticatedDriveParameterSource, or this cast
            // throws.
            if (!drivesChanged && SelectedDrives.FirstOrDefault(source => !((IAuthenticatedDriveParameterSource)source).IsUserAuthenticated) != null)
            {
                drivesChanged = true;
            }
            if (!drivesChanged)
            {
                return true;
            }

            // Missing drives are the selected drives whose Address is absent from the fresh list,
            // and accessible drives are the selection minus those, again compared by Address.
            // Except returns distinct items, so a duplicate selection entry survives only once.
            var missingDrives = SelectedDrives.Except(availableDataSources, new KeyComparer<IDriveParameterSource, string>(item => item.DriveProperties.Address));
            var accessibleDrives = new List<IDriveParameterSource>(SelectedDrives.Except(missingDrives, new KeyComparer<IDriveParameterSource, string>(item => item.DriveProperties.Address)));
            // Drives is refreshed before the selection is replaced, so the setter's
            // CheckStartButton sees the final state.
            InitializeDrives();
            SelectedDrives = new ObservableCollection<IDriveParameterSource>(accessibleDrives);

            // Returns false even if no selected drive was lost, for example when only the count
            // changed. The caller then stops, and the user has to start the backup again.
            return false;
        }

        /// <summary>
        /// Always assigns a new collection, so the Drives setter raises PropertyChanged on every
        /// call.
        /// </summary>
        protected internal void InitializeDrives()
        {
            Drives = GetAvailableDataSources();
        }

        /// <summary>
        /// _disposed is set only at the end, because ReleaseBackgroundWorker and
        /// CloseProgressWindow return early once it is true. The worker is therefore stopped and
        /// the window closed before any references are dropped. Later handlers test _disposed
        /// before they use the cleared fields.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                ReleaseBackgroundWorker();
                CloseProgressWindow();
                if (_drives != null)
                {
                    _drives.Clear();
                    _drives = null;
                }
                if (_selectedDrives != null)
                {
                    _selectedDrives.CollectionChanged -= SelectedDrives_CollectionChanged;
                    _selectedDrives.Clear();
                    _selectedDrives = null;
                }
                if (View != null)
                {
                    View.IsActive = false;
                    View.Dispose = null;
                }
                if (_view != null)
                {
                    _view.DataContext = null;
                    _view = null;
                }
                _dataSourceManager = null;
                _logger = null;
                _localizationProvider = null;
                if (_server != null)
                {
                    ((IAuthenticatedServer)_server).UserAuthenticationStateChanged -= server_UserAuthenticationStateChanged;
                    _server = null;
                }
                CloseWindowRequest = null;
                _fileNameGenerator = null;
                _messageWindowService = null;
                _fileSystem = null;
            }
            _disposed = true;
        }

        protected ObservableCollection<IDriveParameterSource> GetAvailableDataSources()
        {
            // Only drives with properties, a source other than a file and an authenticated user are
            // offered. A null result from the manager is treated as no drives.
            return new ObservableCollection<IDriveParameterSource>((_dataSourceManager.GetActiveDataSources() ?? new ObservableCollection<IDriveParameterSource>())
                .Where(drive => drive != null && drive.DriveProperties != null && drive.DriveProperties.SourceType != DataSourceType.File && ((IAuthenticatedDriveParameterSource)drive).IsUserAuthenticated));
        }

        /// <summary>
        /// The setters pass property names explicitly; when the argument is omitted,
        /// CallerMemberName supplies the caller's name.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads the field once, because Check and the worker clear it from other paths. The abort
        /// raises ThreadAbortException on the worker thread, which BackupProcedureStart catches.
        /// </summary>
        private void AbortBackgroundThread()
        {
            var thread = _backgroundThread;
            thread?.Abort();
        }

        /// <summary>
        /// Runs on the UI thread. On cancellation it only does the finally cleanup; on a worker
        /// error it shows that error; otherwise it lists the failed drives or shows the success
        /// message.
        /// </summary>
        private void Backup_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finally block runs on every return in this try block as well: it releases the
            // assignment, stops the worker through Check, updates the button and closes the
            // progress window.
            try
            {
                if (_disposed || e.Cancelled)
                {
                    return;
                }
                if (e.Error != null)
                {
                    ShowErrorDialog(e.Error.Message);
                    return;
                }
                // Result stays null when DoWork returned early because of an empty path or
                // directory. In that case neither message appears here and only the cleanup runs.
                if (e.Result is List<IDriveParameterSource>)
                {
                    var tasksRecordingDrives = e.Result as List<IDriveParameterSource>;
                    if (tasksRecordingDrives.Count > 0)
                    {
                        var failedDrivesNotification = string.Empty;
                        foreach (var drive in tasksRecordingDrives)
                        {
                            // Builds one "Name: Address" line per failed drive; the list is then
                            // inserted into the translated format string.
                            failedDrivesNotification = string.Concat(failedDrivesNotification, drive.DriveProperties.Name, ": ", drive.DriveProperties.Address, Environment.NewLine);
                        }
                        _messageWindowService.Show(DialogType.Error, new DialogConfiguration(string.Format(_localizationProvider.GetTranslation("47579"), failedDrivesNotification), _localizationProvider.GetTranslation("0"), new Guid("36ff7ad1-0ed5-4070-be83-75761c289afd"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));

                        return;
                    }
                    else
                    {
                        FinalNotification(_localizationProvider.GetTranslation("46876"));
                    }
                }
            }
            finally
            {
                _backgroundThread = null;
                CanCloseWindow = true;
                _logOnOffPrivilegeResolver?.CancelRelease(_assignRequest);
                // The worker is already idle here, because BackgroundWorker clears IsBusy before
                // it raises RunWorkerCompleted, so Check does not wait. CheckStartButton can then
                // enable the button again.
                Check();
                CheckStartButton();
                CloseProgressWindow();
            }
        }

        /// <summary>
        /// Runs on the worker thread. Exceptions other than ThreadAbortException leave DoWork and
        /// reach Backup_Completed as e.Error, which shows them in an error dialog.
        /// </summary>
        private void BackupProcedureStart(object sender, DoWorkEventArgs doWorkEvent)
        {
            _backgroundThread = Thread.CurrentThread;
            if (_backgroundWorker.CancellationPending)
            {
                doWorkEvent.Cancel = true;
                return;
            }
            try
            {
                var path = doWorkEvent.Argument as string;

                if (string.IsNullOrEmpty(path))
                {
                    _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(_localizationProvider.GetTranslation("53068"), _localizationProvider.GetTranslation("0"), new Guid("70bc5643-72d8-4b89-8dcc-06ddc4dc2ed2"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));

                    return;
                }
                var tasksRecordingDrives = new List<IDriveParameterSource>();
                // Takes a snapshot, so changes to SelectedDrives during the run do not affect the
                // loop.
                var drives = SelectedDrives.ToList();
                var i = 0;
                // Cancellation is checked here only between drives; the worker is also passed into
                // BackupParametersToZip.
                while (!_backgroundWorker.CancellationPending && i < drives.Count)
                {
                    var d = drives[i];
                    var address = new OpcAddress(d.DriveProperties.Address);
                    var driveName = d.DriveProperties.Name;
                    // Replaces each run of whitespace with one underscore, so "Main  Drive"
                    // becomes "Main_Drive".
                    driveName = Regex.Replace(driveName, @"\s+", "_");
                    // The directory is resolved again for each drive, so a folder that disappears
                    // mid-run stops the loop with a warning and leaves Result null.
                    var directory = GetSelectedRestoreDirectory(path);
                    if (string.IsNullOrEmpty(directory))
                    {
                        _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(_localizationProvider.GetTranslation("53068"), _localizationProvider.GetTranslation("0"), new Guid("70bc5643-72d8-4b89-8dcc-06ddc4dc2ed2"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));

                        return;
                    }

                    string fileName;
                    // With ABStartUpArgs active, the generator picks the name inside
                    // ParameterFileSaveLocation, and the directory resolved above serves only as
                    // an existence check.
                    if (GlobalInfo.Args.ABStartUpArgs.IsActive)
                    {
                        fileName = _fileNameGenerator.GetNextAvailableFileName(GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation, string.Concat(driveName, @"_", address.Channel.ToString(), @"_", address.Node.ToString(), @"_"), @"UTC", 2);
                    }
                    else
                    {
                        // The name is built as name_channel_node_stamp_ with a yyyyMMdd_HHmmss
                        // stamp, for example "Main_Drive_1_3_<stamp>_" for channel 1 and node 3.
                        fileName = Path.Combine(directory, string.Concat(driveName, @"_", address.Channel.ToString(), @"_", address.Node.ToString(), @"_", DateTime.Now.ToString("yyyyMMdd_HHmmss"), @"_"));
                    }

                    // Removes any existing file with the same name before the backup writes to it.
                    if (_fileSystem.File.Exists(fileName))
                    {
                        _fileSystem.File.Delete(fileName);
                    }
                    // Posts the 1-based position to the UI thread, so the second of three drives
                    // shows (2, 3).
                    Application.Current.Dispatcher.BeginInvoke(HandlerParameterUpdateStarted, new object[] { i + 1, drives.Count });

                    var state = ParameterWriter.BackupParametersToZip(_server, d, fileName, _backgroundWorker, HandlerParameterWriterTransferStatus, false);
                    // Only Failed and Canceled count as failures. A drive canceled here is
                    // followed by the cancellation branch after the loop, which discards the list.
                    if (state == ProgressState.Failed || state == ProgressState.Canceled)
                    {
                        tasksRecordingDrives.Add(d);
                    }
                    i++;
                    // The reported value is the count of drives done so far, not a percentage; the
                    // progress window runs 0..100 (Core's constructor takes no range).
                    _backgroundWorker.ReportProgress(i);
                }

                // Setting Cancel makes Backup_Completed skip its messages and e.Result, and
                // perform only the cleanup.
                if (_backgroundWorker.CancellationPending)
                {
                    doWorkEvent.Cancel = true;
                    return;
                }
                doWorkEvent.Result = tasksRecordingDrives;
            }
            catch (ThreadAbortException)
            {
                // Reached when Check aborts this thread through AbortBackgroundThread. ResetAbort
                // stops the exception from being rethrown at the end of the catch, so DoWork
                // returns with Cancel set and RunWorkerCompleted still fires.
                _logger.Warn("BackupProcedureStart has been aborted.");

                doWorkEvent.Cancel = true;
                Thread.ResetAbort();
                CanCloseWindow = true;
                _logOnOffPrivilegeResolver.CancelRelease(_assignRequest);
                CloseProgressWindow();
                _backgroundThread = null;
                CheckStartButton();
            }
        }

        /// <summary>
        /// Stops the worker through Check first. The warning is shown afterwards, and only if the
        /// view model was not disposed while Check pumped messages.
        /// </summary>
        private void CancelBackup()
        {
            Check();
            if (_disposed)
            {
                return;
            }
            var message = _localizationProvider.GetTranslation("53401");
            _logger.Warn(message);
            _messageWindowService.Show(DialogType.Warning, new DialogConfiguration(message, _localizationProvider.GetTranslation("0"), new Guid("a158115f-e5b2-4366-831e-bb6be8919c9c"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
        }

        /// <summary>
        /// Returns true when there is no worker, or when a busy worker stopped within the two
        /// phases of cancel requests and then thread aborts. It returns false if the worker is
        /// still busy afterwards or an exception occurs. For example, a worker that stops after
        /// three cancel rounds gives true after about 600 ms. DoEvents lets RunWorkerCompleted run
        /// on the UI thread so IsBusy can clear.
        /// </summary>
        private bool Check()
        {
            var result = true;
            if (_disposed || _backgroundWorker == null)
            {
                return result;
            }
            try
            {
                if (_disposed || _backgroundWorker == null)
                {
                    return result;
                }
                result = !_backgroundWorker.IsBusy;

                ParameterWriter.CancelBackup();
                var counter = 0;

                while (_backgroundWorker.IsBusy && counter++ < _waitKillBackgroundInterval)
                {

                    _backgroundWorker.CancelAsync();
                    _pumpMessage.DoEvents();

                    // DoEvents can run Dispose, which sets _backgroundWorker to null; the method
                    // then reports the worker as stopped.
                    if (_disposed || _backgroundWorker == null)
                    {
                        return true;
                    }
                    Thread.Sleep(200);
                }

                if (_backgroundWorker.IsBusy)
                {
                    var counterFinishTask = 0;
                    while (_backgroundWorker.IsBusy && counterFinishTask++ < _waitFinishBackgroundInterval)
                    {

                        AbortBackgroundThread();
                        _pumpMessage.DoEvents();

                        if (_disposed || _backgroundWorker == null)
                        {
                            return true;
                        }
                        Thread.Sleep(200);
                    }
                }

                result = !_backgroundWorker.IsBusy;
                return result;
            }
            catch (Exception ex)
            {
                _logger.Warn(string.Format("NetworkBackupViewModel.Check() - {0} {1}", ex.GetType(), ex.Message));
                return false;
            }
            finally
            {
                // Runs on every exit, so a later abort can never target a thread left over from a
                // finished run.
                _backgroundThread = null;
            }
        }

        /// <summary>
        /// Handed to the view as a delegate in the constructor.
        /// </summary>
        private bool CanClose()
        {
            return CanCloseWindow;
        }

        /// <summary>
        /// Enabled only if the view model is not disposed, at least one drive is selected and no
        /// worker is busy. For example, two selected drives with a running worker give false.
        /// </summary>
        private void CheckStartButton()
        {
            IsBackupButtonEnabled = !_disposed && SelectedDrives != null && SelectedDrives.Count > 0 && (_backgroundWorker == null || !_backgroundWorker.IsBusy);
        }

        /// <summary>
        /// The window is touched only through a synchronous dispatcher Invoke, and the null check
        /// is repeated inside because another path may clear the field before the delegate runs.
        /// Clearing CancelProcedure and the Closed handler stops the old window from calling back
        /// into this view model.
        /// </summary>
        private void CloseProgressWindow()
        {
            if (_disposed || _progressWindow == null)
            {
                return;
            }
            _dispatcherProxy.Invoke(() =>
            {
                if (_progressWindow == null)
                {
                    return;
                }
                _progressWindow.CloseCustomWindow();
                _progressWindow.CancelProcedure = null;
                _progressWindow.Closed -= _RecordingProgress_DialogClosed;
                _progressWindow = null;
            });
        }

        /// <summary>
        /// Filter for Initialize: keeps a selected drive only if its user is authenticated and
        /// Drives Contains it.
        /// </summary>
        private bool DrivesQuery(IDriveParameterSource drive)
        {
            return ((IAuthenticatedDriveParameterSource)drive).IsUserAuthenticated && Drives.Contains(drive);
        }

        /// <summary>
        /// Logs the text at Info level and shows it in an information dialog.
        /// </summary>
        private void FinalNotification(string notification)
        {
            _logger.Info(notification);
            _messageWindowService.Show(DialogType.Information, new DialogConfiguration(notification, _localizationProvider.GetTranslation("0"), new Guid("23aaa76f-1479-4701-b3e2-4f700d9543b1"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
        }

        /// <summary>
        /// Drives that lack properties, a Channel value or a DriveNode value are skipped, so the
        /// list can be shorter than the selection.
        /// </summary>
        private List<IDriveId> GetSelectedDriveIds()
        {
            return SelectedDrives
                .Where(source => source.DriveProperties != null && source.DriveProperties.Channel.HasValue && source.DriveProperties.DriveNode.HasValue)
                .Select(source => new DriveId(source.DriveProperties.Channel.Value, source.DriveProperties.DriveNode.Value))
                .ToList<IDriveId>();
        }

        /// <summary>
        /// Does nothing if a worker already exists or the view model is disposed.
        /// ReleaseBackgroundWorker removes the handlers subscribed here.
        /// </summary>
        private void InitializeBackgroundWorker()
        {
            if (_disposed || _backgroundWorker != null)
            {
                return;
            }

            _backgroundWorker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
                WorkerReportsProgress = true
            };

            _backgroundWorker.DoWork += BackupProcedureStart;

            _backgroundWorker.RunWorkerCompleted += Backup_Completed;

            try
            {
                _backgroundWorker.ProgressChanged += Backupworker_ProgressChanged;
                HandlerParameterUpdateStarted = ParameterWriter_ParameterUpdateStarted;
                HandlerParameterWriterTransferStatus = ParameterWriter_TransferStatus;
            }
            catch (Exception ex)
            {
                _logger.Warn(string.Concat("InitializeBackgroundWorker failed: ", ex.Message));
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher post in BackupProcedureStart. It builds
        /// "&lt;text&gt; id &lt;text&gt; maxId" from two translations.
        /// </summary>
        private void ParameterWriter_ParameterUpdateStarted(int id, int maxId)
        {
            if (_disposed)
            {
                return;
            }

            _progressWindow.Description = $"{_localizationProvider.GetTranslation("54782")} {id} {_localizationProvider.GetTranslation("59368")} {maxId}";
        }

        /// <summary>
        /// The status string is used as a translation key, and the translated text goes to the
        /// progress window.
        /// </summary>
        private void ParameterWriter_TransferStatus(string status)
        {
            if (_disposed)
            {
                return;
            }

            _progressWindow.UpdateOperationStatus(_localizationProvider.GetTranslation(status));
        }

        /// <summary>
        /// Stops any running backup through Check, unhooks the three handlers and disposes the
        /// worker. The finally block clears the worker, the thread and both callbacks, so
        /// InitializeBackgroundWorker could create a fresh worker later.
        /// </summary>
        private void ReleaseBackgroundWorker()
        {
            Check();
            if (_disposed || _backgroundWorker == null)
            {
                return;
            }
            try
            {
                if (_disposed || _backgroundWorker == null)
                {
                    return;
                }
                _backgroundWorker.DoWork -= BackupProcedureStart;
                _backgroundWorker.RunWorkerCompleted -= Backup_Completed;
                _backgroundWorker.ProgressChanged -= Backupworker_ProgressChanged;
                _backgroundWorker.Dispose();
            }
            finally
            {
                _backgroundThread = null;
                _backgroundWorker = null;
                HandlerParameterUpdateStarted = null;
                HandlerParameterWriterTransferStatus = null;
                CheckStartButton();
            }
        }

        /// <summary>
        /// Events without a defined drive are ignored. Otherwise the state change is logged, and
        /// Initialize runs synchronously on the dispatcher to rebuild Drives and prune the
        /// selection.
        /// </summary>
        private void server_UserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            if (e == null || !e.IsDriveDefined)
            {
                return;
            }

            var drive = e.Drive;
            _logger.Debug(string.Concat("Change in the user authentication state. DriveChannel=", drive.Channel.ToString(), ", DriveNode=", drive.DriveNode.ToString(), ", UserAuthenticationState=", e.UserAuthenticationState.ToString()));
            _dispatcherProxy.Invoke(() => Initialize());
        }

        /// <summary>
        /// Logs the message as a warning, then shows it in an error dialog.
        /// </summary>
        private void ShowErrorDialog(string exceptionMessage)
        {
            _logger.Warn(exceptionMessage);
            _messageWindowService.Show(DialogType.Error, new DialogConfiguration(exceptionMessage, _localizationProvider.GetTranslation("0"), new Guid("fe3f657b-f8bb-4dd7-84f7-9ba65701eaa6"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
        }

        /// <summary>
        /// Closes any leftover window first, so only one progress window exists. The cancel button
        /// is wired to StopBackupThread, and closing the window cancels a running backup.
        /// </summary>
        private void StartBackupWork()
        {
            if (_progressWindow != null)
            {
                CloseProgressWindow();
            }

            _progressWindow = new StepWiseProgressBar(false);

            _progressWindow.Description = _localizationProvider.GetTranslation("59440");

            _progressWindow.CancelButtonVisibility = Visibility.Visible;
            _progressWindow.ProgressBarVisibility = Visibility.Visible;
            _progressWindow.DialogTitle = string.Concat(_localizationProvider.GetTranslation("17123"), " ");

            _progressWindow.CreateCustomWindow();

            _progressWindow.CancelProcedure = StopBackupThread;
            _progressWindow.Closed += _RecordingProgress_DialogClosed;
        }

        /// <summary>
        /// Runs on the UI thread. The value is the number of drives finished so far, so the second
        /// drive's report passes 2 to Increment.
        /// </summary>
        private void Backupworker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            _progressWindow.Increment(e.ProgressPercentage);
        }

        /// <summary>
        /// Returns the full path of an existing directory, or an empty string after showing an
        /// error. With ABStartUpArgs active, the path argument is ignored and
        /// ParameterFileSaveLocation is used. FileInfo.FullName makes a relative path absolute
        /// against the current directory, and exceptions from invalid paths are shown and also
        /// return an empty string.
        /// </summary>
        private string GetSelectedRestoreDirectory(string path)
        {
            try
            {
                FileInfo directoryInfo;
                if (GlobalInfo.Args.ABStartUpArgs.IsActive)
                {
                    if (!_fileSystem.Directory.Exists(GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation))
                    {
                        _logger.Warn("Parameter file save location does not exist.");
                        _messageWindowService.Show(DialogType.Error, new DialogConfiguration(_localizationProvider.GetTranslation("47508"), _localizationProvider.GetTranslation("0"), new Guid("9dc521de-f768-46e6-ad87-54e54619974e"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
                        return string.Empty;
                    }
                    directoryInfo = new FileInfo(GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation);
                }
                else
                {
                    directoryInfo = new FileInfo(path);
                }

                if (_fileSystem.Directory.Exists(directoryInfo.FullName))
                {
                    return directoryInfo.FullName;
                }

                var message = _localizationProvider.GetTranslation("BackupDirectoryNotFound");
                _logger.Warn(message);
                _messageWindowService.Show(DialogType.Error, new DialogConfiguration(message, _localizationProvider.GetTranslation("0"), new Guid("0d7c1f52-3a9e-4b6d-8e21-5f4a9c3b7e60"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text));
                return string.Empty;
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps the button state in step with additions to and removals from the current
        /// selection.
        /// </summary>
        private void SelectedDrives_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CheckStartButton();
        }

        /// <summary>
        /// Cancel button callback: does nothing when no worker is busy; otherwise it stops the run,
        /// shows the cancel warning and closes the window.
        /// </summary>
        private void StopBackupThread()
        {
            if (_disposed || _backgroundWorker == null || !_backgroundWorker.IsBusy)
            {
                return;
            }

            CancelBackup();
            CloseProgressWindow();
        }

        /// <summary>
        /// Closing the progress window while a backup runs cancels it in the same way as the cancel
        /// button; the button is recomputed in every case.
        /// </summary>
        private void _RecordingProgress_DialogClosed(object sender, EventArgs e)
        {
            if (!_disposed && _backgroundWorker != null && _backgroundWorker.IsBusy)
            {
                CancelBackup();
            }
            CheckStartButton();
        }
        #endregion
    }
}
