/*
 * Builds a support package for the active drive and lets the user save it as one zip file. Create
 * checks that a server, an active drive and a parameter source exist, reserves a temp file for the
 * parameter backup, and posts RunWorker to the dispatcher. On a BackgroundWorker, Worker_DoWork
 * collects these sources as named zip streams in a list deduplicated by file name: parameter
 * backup, event log, version, fault log, firmware, device info, firmware logs and application
 * logs. Between sources it stops if cancellation is pending. Worker_RunWorkerCompleted passes the
 * list to SavePackage, which writes the zip and may send package details through the REST
 * connector. Channel, node, the parameter source and the temp path are shared state that
 * Initialize and Create set and that Clear resets once a run completes, fails or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using Core.Lib.BaseClass;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Lib.Xml;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Utils.Interfaces;
using Microsoft.Win32;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Events;
using Core.UserControls.Dialogs;
using Core.Interfaces;

namespace Core.Common;

internal class SupportPackageCreator : ISupportPackageCreator, IDisposable
{
  /// <summary>
  /// Static, so a flag set by one instance is seen by every instance. CancelCreation sets it, and
  /// Worker_DoWork clears it at the start of each run before any source is read.
  /// </summary>
  private static bool isCancelled;
  private readonly IDispatcherProxy dispatcherProxy;
  /// <summary>
  /// "supportlogs_" has three roles: the temp file name under the temp directory, the zip entry
  /// name of the parameter backup, and the key AddZipStreamIfNeeded uses to skip that entry when it
  /// is already present.
  /// </summary>
  private readonly string parameterDownloadFilePath;
  private readonly ILogFilesProvider logFilesProvider;
  private readonly ICustomLogger logger;
  private readonly IMessageWindowService messageWindowService;
  private IServer server;
  private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
  private IActionWithProgressProvider actionWithProgressProvider;
  private IActiveDriveService activeDriveService;
  private BackgroundWorker worker;
  /// <summary>
  /// Set when a run is started and cleared on the worker's thread once Worker_DoWork has returned.
  /// IsBusy clears only in the completion that the worker posts to the UI thread.
  /// </summary>
  private volatile bool doWorkRunning;
  /// <summary>
  /// Full temp path of the parameter backup. Create sets it and ParameterWriter writes it inside
  /// the worker; Clear, CancelCreation and Dispose delete it.
  /// </summary>
  private string targetFilePath;
  /// <summary>
  /// Channel and node of the active drive, captured by Initialize. Every drive file read and the
  /// package details use this pair, and Clear resets both to 0.
  /// </summary>
  private int channel;
  private IDibRestConnector dibRestConnector;
  private bool disposedValue;
  private IDriveFileSystem driveFileSystem;
  private IDriveParameterSource driveParameterSource;
  private IFileSystem fileSystem;
  private IFirmwareLogsReader firmwareLogsReader;
  private ILocalizationProvider localizationProvider;
  private IMessageWindowProvider messageWindowProvider;
  private int node;
  private IPackageDetailsFactory packageDetailsFactory;
  /// <summary>
  /// Created once per run by CreateProgressWindow and released by CloseProgressDialog; null means
  /// no dialog is open.
  /// </summary>
  private ProgressDialog progressDialog;
  private IXmlDataProvider xmlDataProvider;
  private IEventAggregator eventAggregator;
  /// <summary>
  /// Raised by OnWorkCompleted after the temp file and drive state have been cleared.
  /// </summary>
  public event EventHandler WorkCompleted;

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public SupportPackageCreator(IFileSystem fileSystem, IServer server, IActiveDriveService activeDriveService,
    IMessageWindowProvider messageWindowProvider, ILocalizationProvider localizationProvider,
    IDriveFileSystem driveFileSystem, ICustomLogger logger, IDibRestConnector dibRestConnector,
    IPackageDetailsFactory packageDetailsFactory, IActionWithProgressProvider actionWithProgressProvider,
    IXmlDataProvider xmlDataProvider, IFirmwareLogsReader firmwareLogsReader, IDispatcherProxy dispatcherProxy,
    IMessageWindowService messageWindowService, ILogFilesProvider logFilesProvider,
    IUsageAnalyticsCollector usageAnalyticsCollector, IEventAggregator eventAggregator) {
    parameterDownloadFilePath = "supportlogs_";
    targetFilePath = string.Empty;
    this.firmwareLogsReader = firmwareLogsReader;
    this.dibRestConnector = dibRestConnector;
    this.logger = logger;
    this.driveFileSystem = driveFileSystem;
    this.fileSystem = fileSystem;
    this.server = server;
    this.eventAggregator = eventAggregator;
    this.activeDriveService = activeDriveService;
    this.messageWindowProvider = messageWindowProvider;
    this.localizationProvider = localizationProvider;
    this.packageDetailsFactory = packageDetailsFactory;
    this.actionWithProgressProvider = actionWithProgressProvider;
    this.xmlDataProvider = xmlDataProvider;
    this.dispatcherProxy = dispatcherProxy;
    this.messageWindowService = messageWindowService;
    this.logFilesProvider = logFilesProvider;
    this.usageAnalyticsCollector = usageAnalyticsCollector;

    // With no event aggregator, or one that returns no event, nothing is subscribed and server
    // keeps the value passed here.
    var bluetoothDeviceAddedEvent = this.eventAggregator?.GetEvent<BluetoothDeviceAddedEvent>();
    bluetoothDeviceAddedEvent?.Subscribe(OnBluetoothDeviceAdded);
  }

  /// <summary>
  /// Replaces server with the Server of the current active drive. The cast throws if the active
  /// drive is not an IRadiusAuthenticatedDrive. A Server that is not an IServer leaves server null,
  /// and the next Initialize then fails with a dialog.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args) {
    server = ((IRadiusAuthenticatedDrive)activeDriveService.ActiveDrive).Server as IServer;
  }

  /// <summary>
  /// Starts one support package run and returns whether it began. It refuses after Dispose or while
  /// the worker is busy, validates state through Initialize, reserves the temp path and only then
  /// starts the worker. True means only that collection has started; the outcome arrives later
  /// through WorkCompleted.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public bool Create() {
    if (disposedValue) {
      return false;
    }

    logger.Info("Support Package is being created.");
    if (worker != null && worker.IsBusy) {
      logger.Warn("Support Package creation is already in progress.");
      return false;
    }

    if (!Initialize()) {
      // Initialize clears at its start, but it may have set channel and node before a later check
      // failed; this Clear resets them again.
      Clear();
      return false;
    }

    targetFilePath = string.Empty;
    // On failure the out value holds the localized error text instead of a path, and that text
    // becomes the dialog message.
    if (!TryPrepareTargetFilePath(parameterDownloadFilePath, out targetFilePath)) {
      logger.Warn("Support Package target file is not accessible.");
      messageWindowProvider.ShowDialog(targetFilePath, localizationProvider.GetTranslation("Message_Cancel"),
        MessageBoxButton.OK, MessageBoxImage.Hand);
      return false;
    }

    // The worker is started later by the dispatcher, so Create returns before any drive data is
    // read.
    StartCreation();
    return true;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public void Dispose() {
    Dispose(true);
  }

  /// <summary>
  /// Merges the streams returned by creator into files, keeping file names unique regardless of
  /// case. A non-empty fileName already in the list skips the creator entirely; with an empty
  /// fileName the creator runs and each returned stream is checked on its own. Null, unnamed and
  /// duplicate streams are dropped. An exception from creator is logged and swallowed, so one
  /// failing source still leaves the others in the package.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  protected internal void AddZipStreamListIfNeeded(List<ZipStream> files, Func<List<ZipStream>> creator, string fileName) {
    if (files == null || creator == null) {
      return;
    }

    if (!string.IsNullOrEmpty(fileName) && files.Any(x => string.Equals(x.FileName, fileName, StringComparison.OrdinalIgnoreCase))) {
      return;
    }

    try {
      var createdFiles = creator();
      if (createdFiles != null) {
        foreach (var value in createdFiles) {
          // Example: with version.xml already in files, a creator returning Version.XML and
          // log.txt adds only log.txt.
          if (value != null && !string.IsNullOrEmpty(value.FileName) && !files.Any(x => string.Equals(x.FileName, value.FileName, StringComparison.OrdinalIgnoreCase))) {
            files.Add(value);
          }
        }
      }
    } catch (Exception exception) {
      logger.Error(string.Format("Error has occurred while creating support package. ({0})", exception));
    }
  }

  /// <summary>
  /// Checks in order that a server, an active drive and a parameter source for the drive's channel
  /// and node exist. At the first missing one it shows a localized dialog and returns false. The
  /// usage analytics event is published only when all checks pass.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  protected internal bool Initialize() {
    // Clearing first deletes a temp file left by an earlier run and resets channel, node and
    // parameter source before the new values are read.
    Clear();
    if (server == null) {
      messageWindowProvider.ShowDialog(localizationProvider.GetTranslation("Message_FlashingWindowText"), localizationProvider.GetTranslation("Message_Cancel"), MessageBoxButton.OK, MessageBoxImage.Hand);
      return false;
    }

    if (activeDriveService?.ActiveDrive == null) {
      messageWindowProvider.ShowDialog(localizationProvider.GetTranslation("Message_FlashingWindowText"), localizationProvider.GetTranslation("Message_Cancel"), MessageBoxButton.OK, MessageBoxImage.Hand);
      return false;
    }

    // The cast throws InvalidCastException if the active drive is not an IBaseDrive.
    var activeDrive = (IBaseDrive)activeDriveService.ActiveDrive;
    node = activeDrive.DriveNode;
    channel = activeDrive.Channel;
    driveParameterSource = server.GetParameterSource(channel, node);
    if (driveParameterSource == null) {
      messageWindowProvider.ShowDialog(localizationProvider.GetTranslation("Message_ParameterPackageWarningTitle"), 
        localizationProvider.GetTranslation("Message_Cancel"), MessageBoxButton.OK,
        MessageBoxImage.Hand);
      return false;
    }

    usageAnalyticsCollector.PublishEventData("SUPPORT_PACKAGE_DOWNLOAD");
    return true;
  }

  /// <summary>
  /// Serializes inputData to XML through xmlDataProvider and wraps the stream as a zip entry named
  /// fileName. A blank name or null data is logged and yields null, which the callers drop instead
  /// of adding.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  protected internal ZipStream SaveToZipStream(object inputData, string fileName) {
    if (string.IsNullOrWhiteSpace(fileName)) {
      logger.Error("Trying to save ZipStream with empty fileName.");
      return null;
    }
    if (inputData == null) {
      logger.Error("Trying to save ZipStream with empty fileName.");
      return null;
    }

    Stream fileData = xmlDataProvider.SaveToStream(inputData);
    return CompressionHelper.ConvertToZipStream(fileName, fileData);
  }

  /// <summary>
  /// Tears down the run and the collaborators in a fixed order. It waits for the worker, detaches
  /// and disposes it, closes the dialog, deletes the temp file and then releases the injected
  /// services. disposedValue makes later calls and Create return early.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  protected virtual void Dispose(bool disposing) {
    if (disposedValue) {
      return;
    }

    if (disposing) {
      if (worker != null) {
        // Blocks the calling thread in 200 ms steps until DoWork has returned: on the UI thread the
        // posted completion that clears IsBusy cannot run meanwhile. The handlers are detached
        // only after that, so a running DoWork is never cut off mid-way.
        while (worker.IsBusy && doWorkRunning) {
          worker.CancelAsync();
          Thread.Sleep(200);
        }

        worker.DoWork -= Worker_DoWork;
        worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
        worker.Dispose();
        worker = null;
      }

      // Reached only after the wait above, so DoWork is no longer writing the temp file that is
      // deleted next.
      CloseProgressDialog();
      DeleteFile(targetFilePath);
      node = 0;
      channel = 0;
      driveParameterSource = null;

      if (firmwareLogsReader != null) {
        ((IDisposable)firmwareLogsReader).Dispose();
        firmwareLogsReader = null;
      }

      if (xmlDataProvider != null) {
        ((IDisposable)xmlDataProvider).Dispose();
        xmlDataProvider = null;
      }

      WorkCompleted = null;
      actionWithProgressProvider = null;

      if (packageDetailsFactory != null) {
        ((IDisposable)packageDetailsFactory).Dispose();
        packageDetailsFactory = null;
      }

      if (dibRestConnector != null) {
        ((IDisposable)dibRestConnector).Dispose();
        dibRestConnector = null;
      }

      if (driveFileSystem != null) {
        ((IDisposable)driveFileSystem).Dispose();
        driveFileSystem = null;
      }

      localizationProvider = null;

      if (messageWindowProvider != null) {
        ((IDisposable)messageWindowProvider).Dispose();
        messageWindowProvider = null;
      }

      activeDriveService = null;
      fileSystem = null;
    }

    // Outside the disposing branch, so the first call removes the subscription whatever disposing
    // is.
    var bluetoothDeviceAddedEvent = eventAggregator?.GetEvent<BluetoothDeviceAddedEvent>();
    bluetoothDeviceAddedEvent?.Unsubscribe(OnBluetoothDeviceAdded);

    disposedValue = true;
  }

  /// <summary>
  /// Adapter for single-stream sources. It requires a name, which doubles as the skip key, and
  /// wraps creator's result in a one-item list. The list version then filters a null result and
  /// logs exceptions thrown by creator.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void AddZipStreamIfNeeded(List<ZipStream> files, string fileName, Func<ZipStream> creator) {
    if (creator == null) {
      return;
    }

    if (string.IsNullOrEmpty(fileName)) {
      return;
    }

    AddZipStreamListIfNeeded(files, () => new List<ZipStream> { creator() }, fileName);
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void Clear() {
    DeleteFile(targetFilePath);
    node = 0;
    channel = 0;
    driveParameterSource = null;
  }

  /// <summary>
  /// Builds fltlist.xml from the drive's fault logger messages, plus one .tbl file for each message
  /// that references one. When the drive has no fault logger it returns an empty list. The xml
  /// entry is added after the table files.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private List<ZipStream> GetFaultLoggerZips() {
    var fltZips = new List<ZipStream>();
    var faultLogger = ((IBaseDrive)activeDriveService.ActiveDrive).GetFaultLogger();
    if (faultLogger is null) {
      return fltZips;
    }
    var messages = faultLogger.GetMessages();
    var fltList = new List<FaultLogEntry>();
    foreach (FaultLogMessage msg in messages) {
      var codeString = string.Empty;
      // The fault text is parsed as an unsigned number and shown in decimal and hex: Text "4660"
      // gives "4660 (0x1234)". Text that fails to parse, such as "E12", becomes "-".
      try { codeString = $"{Convert.ToUInt32(msg.Text)} (0x{Convert.ToUInt32(msg.Text):X})"; } catch { codeString = "-"; }
      var flte = new FaultLogEntry { Time = msg.Time, Drive = msg.Drive, FaultCode = codeString, Type = msg.Type, AuxCode = msg.AuxCode, Description = msg.Description, Extra = msg.Extra, FileRef = msg.FileRef };
      fltList.Add(flte);
      if (msg.FileRef != null) {
        // A FileRef of 7 reads drive file "flt7" with extension ".tbl" and stores it as the entry
        // flt7.tbl.
        Stream drvfile = driveFileSystem.ReadFileAsStream(channel, node, "flt" + msg.FileRef, ".tbl");
        ZipStream fltFileZip = CompressionHelper.ConvertToZipStream($"flt{msg.FileRef}.tbl", drvfile);
        if (fltFileZip != null) {
          fltZips.Add(fltFileZip);
        }
      }
    }
    
    var myOrScFileZip = SaveToZipStream(fltList, "fltlist.xml");
    if (myOrScFileZip != null) {
      fltZips.Add(myOrScFileZip);
    }

    return fltZips;
  }

  /// <summary>
  /// Reuses a dialog that is already open. Otherwise it creates one whose cancel button calls
  /// CancelCreation.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void CreateProgressWindow() {
    if (progressDialog != null) {
      return;
    }

    progressDialog = new ProgressDialog(true, localizationProvider) {
      Description = localizationProvider.GetTranslation("Message_SupportPackageProgressDescription"),
      CancelButtonVisibility = Visibility.Visible,
      ProgressBarVisibility = Visibility.Visible
    };
    progressDialog.CreateCustomWindow();
    progressDialog.CancelProcedure = CancelCreation;
  }

  /// <summary>
  /// Queries the drive for every DevInfoCode value and serializes the entries as devinfo.xml. An
  /// exception for any single code discards all entries and returns null, and the package then has
  /// no devinfo.xml.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetDeviceInfoZipStream() {
    var entries = new List<DevInfoEntry>();
    try {
      foreach (DevInfoCode code in Enum.GetValues(typeof(DevInfoCode))) {
        var devInfo = ((IBaseDrive)activeDriveService.ActiveDrive).GetDeviceInfo(code);
        entries.Add(new DevInfoEntry(devInfo.ValueString, devInfo.InfoCode, devInfo.Value, devInfo.DisplayFormat));
      }
    } catch (Exception exception) {
      logger.Error("Error has occurred while reading device info. " + exception.Message);
      return null;
    }

    return SaveToZipStream(entries, "devinfo.xml");
  }

  /// <summary>
  /// Writes the application title and the current local time into the shared Version.Instance
  /// before serializing it, so that object keeps the values of the latest package.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetVersionZipStream() {
    var version = Version.Instance;
    version.DCLevel = Helpers.ApplicationTitle;
    version.CreationTime = DateTime.Now;
    return SaveToZipStream(version, "version.xml");
  }

  /// <summary>
  /// Deletes a file if it exists. An empty path does nothing, and a failed delete is logged instead
  /// of thrown, so it does not interrupt the caller.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void DeleteFile(string filePath) {
    if (string.IsNullOrEmpty(filePath)) {
      return;
    }

    if (!fileSystem.File.Exists(filePath)) {
      return;
    }

    try {
      fileSystem.File.Delete(filePath);
    } catch (Exception exception) {
      logger.Error(string.Format("Error has occurred while creating support package. ({0})", exception));
    }
  }

  /// <summary>
  /// Closes and disposes the progress dialog and detaches CancelCreation from it. A second call
  /// finds null and does nothing.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void CloseProgressDialog() {
    if (progressDialog == null) {
      return;
    }

    progressDialog.CloseCustomWindow();
    progressDialog.CancelProcedure = null;
    progressDialog.Dispose();
    progressDialog = null;
  }

  /// <summary>
  /// Runs on the worker thread and gathers the sources into a new list in a fixed order, with the
  /// parameter backup first because it produces targetFilePath. CancellationPending is checked only
  /// between sources, so a cancel takes effect at the next boundary and leaves Result null. Only a
  /// run that passes every check sets Result to the list.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void Worker_DoWork(object sender, DoWorkEventArgs e) {
    var files = new List<ZipStream>();
    isCancelled = false;
    e.Result = null;

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamIfNeeded(files, parameterDownloadFilePath, GetParametersStream);

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamIfNeeded(files, "eventlog", GetEventLogZipStream);

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamIfNeeded(files, "version.xml", GetVersionZipStream);

    if (worker.CancellationPending) {
      return;
    }
    // The name fltlist.xml skips the fault logger when such an entry is already in the list.
    AddZipStreamListIfNeeded(files, GetFaultLoggerZips, "fltlist.xml");

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamIfNeeded(files, "firmware", GetFirmwareStream);

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamIfNeeded(files, "devinfo.xml", GetDeviceInfoZipStream);

    if (worker.CancellationPending) {
      return;
    }
    // With an empty name these sources run whenever they are reached, and each returned stream is
    // checked by name against everything collected before it.
    AddZipStreamListIfNeeded(files, GetFaultLoggerZipsStream, string.Empty);

    if (worker.CancellationPending) {
      return;
    }
    AddZipStreamListIfNeeded(files, logFilesProvider.AttachLogFiles, string.Empty);

    e.Result = files;
  }

  /// <summary>
  /// Builds the temp path from GetTempPath, which ends with a directory separator; for a temp
  /// directory C:\Temp\ the result is C:\Temp\supportlogs_. A failed FileIOPermission demand
  /// returns false with a localized message in filePath. Otherwise a stale file at that path is
  /// deleted and the path is returned.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private bool TryPrepareTargetFilePath(string fileName, out string filePath) {
    var path = fileSystem.Path.GetTempPath() + fileName;
    var permission = new FileIOPermission(FileIOPermissionAccess.AllAccess, path);
    try {
      permission.Demand();
    } catch (SecurityException exception) {
      filePath = string.Concat(new[] {
        localizationProvider.GetTranslation("Message_FileAccessDenied"), " ", path, " ",
        localizationProvider.GetTranslation("Message_CheckFilePermissions"), Environment.NewLine,
        localizationProvider.GetTranslation("Message_ErrorDetails"), " ", exception.Message
      });
      return false;
    }

    DeleteFile(path);
    filePath = path;
    return true;
  }

  /// <summary>
  /// Creates the worker once and reuses it for later runs. Handlers on one event run in the order
  /// they were added, so the lambda clears doWorkRunning only after Worker_DoWork has returned,
  /// which is what Dispose waits for.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void CreateBackgroundWorker() {
    if (worker != null) {
      return;
    }

    worker = new BackgroundWorker { WorkerSupportsCancellation = true };
    worker.DoWork += Worker_DoWork;
    worker.DoWork += (s, e) => doWorkRunning = false;
    worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
  }

  /// <summary>
  /// Ends a run by deleting the temp file and resetting drive state before notifying subscribers,
  /// so handlers find no leftover temp file.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void OnWorkCompleted() {
    Clear();
    WorkCompleted?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>
  /// Reads drive file "firmware" with extension ".fwp" for the current channel and node and stores
  /// it under the entry name firmware.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetFirmwareStream() {
    var firmwareFileStream = driveFileSystem.ReadFileAsStream(channel, node, "firmware", ".fwp");
    return CompressionHelper.ConvertToZipStream("firmware", firmwareFileStream);
  }

  /// <summary>
  /// ParameterWriter backs up the drive's parameters into targetFilePath, then the file is copied
  /// into memory and wrapped as the supportlogs_ entry. If no file exists after the backup the
  /// method returns null and the package has no parameter entry. Read errors are logged and also
  /// return null.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetParameterZipStream() {
    var memoryStream = (MemoryStream)null;
    ParameterWriter.BackupParametersToZip(server, driveParameterSource, targetFilePath, worker, null, false);
    if (!fileSystem.File.Exists(targetFilePath)) {
      return null;
    }

    try {
      var parameterFileStream = fileSystem.File.OpenRead(targetFilePath);

      memoryStream = new MemoryStream();
      // SetLength sizes the stream and its buffer to the file length, so the file bytes are read
      // straight into GetBuffer's array. A 10,000-byte file gives a stream of length 10,000 at
      // position 0.
      memoryStream.SetLength(parameterFileStream.Length);

      var bytes = memoryStream.GetBuffer();
      parameterFileStream.Read(bytes, 0, (int)parameterFileStream.Length);
      memoryStream.Flush();
      parameterFileStream.Close();

      return CompressionHelper.ConvertToZipStream(parameterDownloadFilePath, memoryStream);
    } catch (Exception exception) {
      logger.Error(string.Format("Error has occurred while creating support package. ({0})", exception));
      return null;
    }
  }

  /// <summary>
  /// Reads the drive's "eventlog" file, passing no extension argument, and stores it as the
  /// eventlog entry.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetEventLogZipStream() {
    var eventLogStream = driveFileSystem.ReadFileAsStream(channel, node, "eventlog");
    return CompressionHelper.ConvertToZipStream("eventlog", eventLogStream);
  }

  /// <summary>
  /// Runs after DoWork ends and picks one of four outcomes: failure, isCancelled set, a result that
  /// is not a stream list, or hand-off to SavePackage. Each ending branch calls OnWorkCompleted
  /// before its dialog; the save branch leaves that call to SavePackage's finally.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
    // A null result covers both a cancelled worker and a run that produced nothing; a worker
    // that threw is a failure too, and its Result would rethrow.
    if (e == null || e.Error != null || e.Result == null) {
      logger.Info("Support package creation has failed!");
      OnWorkCompleted();
      return;
    }

    logger.Info("Support package data has been collected.");
    if (isCancelled) {
      OnWorkCompleted();
      messageWindowService.ShowDialog(DialogType.Information,
        new DialogConfiguration(localizationProvider.GetTranslation("Message_CreationSuccessfulHeader"), localizationProvider.GetTranslation("Message_CreationSuccessfulText"), new Guid("fa94b395-5720-4908-af7b-3a61126f2590"), MessageBoxButton.OK));
      return;
    }

    // e.Result is non-null here, so readFiles is null only when the result is not a
    // List<ZipStream>.
    var readFiles = e.Result as List<ZipStream>;
    if (readFiles is null) {
      logger.Warn("Support package creation has cancelled by user!");
      OnWorkCompleted();
      messageWindowService.ShowDialog(DialogType.Warning,
        new DialogConfiguration(localizationProvider.GetTranslation("Message_CreationErrorHeader"), localizationProvider.GetTranslation("Message_Cancel"), new Guid("bade510f-c18e-4493-aa34-2142b6d5d70f"), MessageBoxButton.OK));
      return;
    }

    // The progress window closes before the save dialog appears. Saving then continues on the UI
    // thread, through the dispatcher, as the save dialog requires.
    CloseProgressDialog();
    dispatcherProxy.BeginInvoke(new Action(() => SavePackage(readFiles)));
  }

  /// <summary>
  /// Asks the user for a .zip path, replaces an existing file there and compresses every collected
  /// stream into it. It then shows success and offers to send package details. Every path,
  /// including errors and a dismissed dialog, ends in the finally block, whose OnWorkCompleted runs
  /// after SendPackageDetails has used channel and node.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void SavePackage(List<ZipStream> readFiles) {
    try {
      string zipFilePath = "SupportLogs";
      var saveFileDialog = new SaveFileDialog();
      saveFileDialog.CheckFileExists = false;
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.Filter = zipFilePath + " (*.zip)|*.zip";
      saveFileDialog.AddExtension = true;
      SaveFileDialog saveFileDialog1 = saveFileDialog;   
      bool? nullable = saveFileDialog1.ShowDialog();  
      bool flag = true;
      // ShowDialog returns a nullable bool. Only true continues; false or null ends the run
      // without a message.
      if (!(nullable.GetValueOrDefault() == flag & nullable.HasValue)) {
        return;
      }          
      string fileName = saveFileDialog1.FileName;
      // The user has already confirmed overwriting through OverwritePrompt, so an existing file is
      // removed before the compressor writes.
      DeleteFile(fileName);   
      new Compressor(localizationProvider).Compress(fileName, readFiles);         
      logger.Info("Support package created. " + fileName);
      messageWindowService.ShowDialog(DialogType.Success,
        new DialogConfiguration(localizationProvider.GetTranslation("Message_CreationSuccessfulHeader"), localizationProvider.GetTranslation("Message_CreationSuccessfulText"), new Guid("fa94b395-5720-4908-af7b-3a61126f2590"), MessageBoxButton.OK));
      SendPackageDetails(fileName);
      return;
    } catch (Exception exception) {
      logger.Warn(string.Format("Error has occurred while creating support package. ({0})", exception));
      messageWindowService.ShowDialog(DialogType.Error,
        new DialogConfiguration(string.Format(localizationProvider.GetTranslation("Message_CreationErrorText"), exception.Message), localizationProvider.GetTranslation("Message_Cancel"), new Guid("bade510f-c18e-4493-aa34-2142b6d5d70f"), MessageBoxButton.OK));
      return;
    } finally {
      OnWorkCompleted();
    }
  }

  /// <summary>
  /// Builds package details for the current channel, node and saved file. Item1 is passed as the
  /// serial number and Item2 as the package; a null tuple sends nothing.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void SendPackageDetails(string fileName) {
    var packageDetails = packageDetailsFactory.Create(channel, node, fileName);
    if (packageDetails == null) {
      return;
    }

    SendPackage(packageDetails.Item2, packageDetails.Item1);
  }

  /// <summary>
  /// Uploads the package only when the REST connector accepts the browser and the pre-sending
  /// wizard returns true. The upload runs under a cancellable progress window, and its continuation
  /// reports on the dispatcher.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void SendPackage(PackageDetails package, string serialNumber) {
    if (!dibRestConnector.IsBrowserAcceptable()) {
      return;
    }
    if (!dibRestConnector.ShowPreSendingWizard(false, false)) {
      return;
    }

    actionWithProgressProvider.ProgressWithCancellation<List<DRAVEVIO.Drives.DriveBase.Result>>(token => dibRestConnector.SendParameterBackupAsync(package, serialNumber, token),
        string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageTitle"), "..."),
        string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageDescription"), "..."), true, false, false).ContinueWith(task => {
          dispatcherProxy.BeginInvoke(new Action(() =>
          {
            string title = string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageTitle"), "...");
            string message = null;
            // The checks run in order: cancelled, then any state other than RanToCompletion, then
            // the server's result. task.Result is read only after completion is confirmed, so
            // reading it does not rethrow.
            if (task.IsCanceled) {
              message = string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageCancelled"), "...");
              messageWindowProvider.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
              return;
            }

            if (task.Status != TaskStatus.RanToCompletion) {
              message = string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageFaulted"), "...");
              messageWindowProvider.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
              return;
            }

            string errorMessage = dibRestConnector.BuildErrorMessage(task.Result);
            // An empty error text from BuildErrorMessage counts as success; any other text is
            // appended to the faulted message.
            if (string.IsNullOrEmpty(errorMessage)) {
              message = string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageCompleted"), "...");
              messageWindowProvider.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
              return;
            }

            message = string.Format(localizationProvider.GetTranslation("Message_SendParameterPackageFaulted"), "...");
            messageWindowProvider.Show(message + ". " + errorMessage, title, MessageBoxButton.OK, MessageBoxImage.Hand);
          }));
        });
  }

  /// <summary>
  /// Sets doWorkRunning before posting RunWorker. Dispose waits only while IsBusy is also true, so
  /// it does not wait for a run that the dispatcher has not started yet.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void StartCreation() {
    CreateBackgroundWorker();
    CreateProgressWindow();
    doWorkRunning = true;
    dispatcherProxy.BeginInvoke(new Action(RunWorker));
  }

  /// <summary>
  /// Called by the progress dialog's cancel button. It requests worker cancellation, cancels the
  /// ParameterWriter backup, sets isCancelled, removes the temp file and closes the dialog before
  /// telling the user and raising WorkCompleted. The worker's own completion still arrives later in
  /// Worker_RunWorkerCompleted.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void CancelCreation() {
    worker.CancelAsync();
    ParameterWriter.CancelBackup();
    isCancelled = true;
    DeleteFile(targetFilePath);
    CloseProgressDialog();
    messageWindowProvider.ShowDialog(localizationProvider.GetTranslation("Message_SupportPackageCancelled"), localizationProvider.GetTranslation("Message_Cancel"), MessageBoxButton.OK, MessageBoxImage.Hand);
    OnWorkCompleted();
  }

  /// <summary>
  /// First source in Worker_DoWork; it only forwards to GetParameterZipStream.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private ZipStream GetParametersStream() => GetParameterZipStream();

  /// <summary>
  /// Returns the list firmwareLogsReader reads for the current channel and node; its streams are
  /// merged one by one by name.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private List<ZipStream> GetFaultLoggerZipsStream() => firmwareLogsReader.Read(channel, node);

  /// <summary>
  /// Posted through the dispatcher by StartCreation, so Create has returned before the worker
  /// starts.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private void RunWorker() => worker.RunWorkerAsync();
}
