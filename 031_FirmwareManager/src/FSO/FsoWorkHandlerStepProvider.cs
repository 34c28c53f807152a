/*
 * Runs the individual steps of uploading files to an FSO module on a drive, and reports each
 * step's outcome as a WorkHandlerResult. The steps are: checking the drive's state, authorizing
 * with a password, resetting the module, moving a data file between the package and the module,
 * writing package files, rebooting, and draining module messages. Initialize must run before any
 * step, because the steps dereference the drive, package reader, progress updater and context that
 * it stores. Each step advances the shared progress counter by its own operationProgress budget.
 * RebootDrive and the ConnectionChanged handler work together through a ManualResetEventSlim, so a
 * reboot can wait for the drive's connection to change.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Safety;
using Core.Lib.Streams;
using Core.Safety;
using FirmwareManager.Common.WorkHandlers;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Core.Common;
using Core.Lib.Events;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Holds per-upload state set by Initialize (drive, Channel, Node, context, package reader,
    /// progress updater) alongside the services injected through the constructor. Any step called
    /// before Initialize hits a null progress updater or context.
    /// </summary>
    internal class FsoWorkHandlerStepProvider : IFsoWorkHandlerStepProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// The same name is used for the package lookup and for the module read, and the two
        /// results land in separate context fields, PackageFsoDynContent and
        /// ModuleFsoDynDatContent.
        /// </summary>
        private const string FsoDynDatFileName = "fso_dyn.dat";

        private readonly IFsoFirmwareUploaderConstraints _constraints;

        private readonly IFsoDiagnoseEventProvider _fsoDiagnoseEventProvider;

        private readonly ILocalizationProvider _localizationProvider;

        private readonly ICustomLogger _logger;

        private readonly ISafetyAuthorizer _safetyAuthorizer;

        private readonly IServer _server;

        private readonly IStreamConverter _streamConverter;

        /// <summary>
        /// Makes Dispose(bool) run its cleanup only once, even when Dispose is called repeatedly.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// Stays null until Initialize gets a drive, and CheckConstraints reports a failure in that
        /// case.
        /// </summary>
        private IUiDrive _drive;

        /// <summary>
        /// Kept so that Dispose can remove the ConnectionChanged subscription made in Initialize.
        /// </summary>
        private IDriveParameterSource _driveParameterSource;

        private IFsoFileReader _fsoFileReader;

        private IFsoFileWriter _fsoFileWriter;

        private IFsoPackageReader _fsoPackageReader;

        private IFsoFirmwareUploaderProgressUpdater _fsoFirmwareUploaderProgressUpdater;

        private IFsoWorkHandlerContext _fsoWorkHandlerContext;

        /// <summary>
        /// Signals when a reboot's connection change has arrived. RebootDrive resets it and
        /// Server_ConnectionChanged sets it.
        /// </summary>
        private ManualResetEventSlim _operationFinished;

        #endregion Fields

        #region Constructors

        public FsoWorkHandlerStepProvider(
            IFsoFirmwareUploaderConstraints constraints,
            ICustomLogger logger,
            IServer server,
            ILocalizationProvider localizationProvider,
            ISafetyAuthorizer safetyAuthorizer,
            IFsoFileWriter fsoFileWriter,
            IFsoFileReader fsoFileReader,
            IFsoDiagnoseEventProvider fsoDiagnoseEventProvider,
            IStreamConverter streamConverter)
        {
            _constraints = constraints;
            _logger = logger;
            _server = server;
            _localizationProvider = localizationProvider;
            _safetyAuthorizer = safetyAuthorizer;
            _fsoFileWriter = fsoFileWriter;
            _fsoFileReader = fsoFileReader;
            _fsoDiagnoseEventProvider = fsoDiagnoseEventProvider;
            _streamConverter = streamConverter;

            // Starts signaled, so the connection handler ignores connection events raised while no
            // reboot is pending.
            _operationFinished = new ManualResetEventSlim(true);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Copied from the drive in Initialize, and left at 0 when no drive is given. The reset,
        /// read, write and message calls all address the module by this pair.
        /// </summary>
        public int Channel { get; private set; }

        public int Node { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Splits operationProgress into 1 before authorizing and operationProgress - 1 after
        /// success. For example, with operationProgress 5 the counter gains 1 and then 4. On
        /// failure only the first 1 is added, and the progress is finished with the failure
        /// message.
        /// </summary>
        public WorkHandlerResult AuthorizationWorkerStep(int operationProgress, int numberOfTrials)
        {
            var message = "";

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress = _fsoFirmwareUploaderProgressUpdater.CurrentProgress + 1;

            message = _localizationProvider.GetTranslation("AuthorizationForModule");

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            // TryToAuthorize sleeps AuthorizationTimeout before each attempt, so even the first
            // attempt is delayed.
            if (TryToAuthorize(numberOfTrials))
            {
                _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                    _fsoFirmwareUploaderProgressUpdater.CurrentProgress + operationProgress - 1;

                return ProgressState.Succeeded;
            }

            _logger.Error("FSO uploading: Authorization is failed at the module.");

            message = _localizationProvider.GetTranslation("AuthorizationFailed");

            return ReturnFailedState(message);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: server, drive, connected,
        /// user authenticated, not running. The server and drive failures return a bare Failed
        /// state without calling ReturnFailedState, so no message is shown and the progress is not
        /// finished. ProgressState values are returned directly, relying on their conversion to
        /// WorkHandlerResult.
        /// </summary>
        public WorkHandlerResult CheckConstraints()
        {
            var message = "";

            if (_server == null)
            {
                _logger.Error("FSO uploading: CAN communication is not active.");
                return ProgressState.Failed;
            }

            if (_drive == null)
            {
                _logger.Error("FSO uploading: No drive was specified.");
                return ProgressState.Failed;
            }

            if (!_drive.IsConnected)
            {
                _logger.Error("FSO uploading: The drive " + _drive.Name + " is not connected.");
                message = string.Format(_localizationProvider.GetTranslation("DriveNotConnected"), _drive.Name);
                return ReturnFailedState(message);
            }

            if (!_drive.IsUserAuthenticated)
            {
                _logger.Error("FSO uploading: The drive " + _drive.Name + " does not have permission to upload.");
                message = string.Format(_localizationProvider.GetTranslation("InsufficientPermission"), _drive.Name);
                return ReturnFailedState(message);
            }

            if (_drive.IsRunning)
            {
                _logger.Error("FSO uploading: The drive " + _drive.Name + " is running.");
                message = string.Format(_localizationProvider.GetTranslation("DriveNotRunning"), _drive.Name);
                return ReturnFailedState(message);
            }

            return ProgressState.Succeeded;
        }

        /// <summary>
        /// Standard dispose pattern: the managed cleanup runs through Dispose(true) and
        /// finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        public WorkHandlerResult FsoResetWorkerStep(int operationProgress)
        {
            // Adds 1 to progress up front, then spends the remaining operationProgress - 1 units
            // in Wait over TimeoutAfterFsoReset, so the bar moves while the module restarts. If
            // the reset fails, only the 1 is added.
            var message = "";

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress = _fsoFirmwareUploaderProgressUpdater.CurrentProgress + 1;

            message = _localizationProvider.GetTranslation("ResetModule");

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            if (!TryToResetFso(_constraints.ResetTrialsCount))
            {
                _logger.Error("All attempts to initialize module are failed.");

                message = _localizationProvider.GetTranslation("FsoResetFailed");

                return ReturnFailedState(message);
            }

            // Passes the "ResetModule" text on as the wait message. An operationProgress of 1
            // gives 0 here, which Wait treats as 1.
            Wait(operationProgress - 1, _constraints.TimeoutAfterFsoReset, message);

            return ProgressState.Succeeded;
        }

        /// <inheritdoc/>
        public void Initialize(
            IUiDrive drive,
            IFsoPackageReader fsoPackageReader,
            IFsoFirmwareUploaderProgressUpdater progressUpdater,
            IFsoWorkHandlerContext fsoWorkHandlerContext)
        {
            // The drive, context and package reader are replaced on every call. Channel, Node and
            // the connection subscription are set only when a drive is given, the server exists
            // and it returns a parameter source.
            _drive = drive;
            _fsoWorkHandlerContext = fsoWorkHandlerContext;
            _fsoPackageReader = fsoPackageReader;

            if (drive != null)
            {
                Channel = drive.Channel;
                Node = drive.DriveNode;

                if (_server != null)
                {
                    _driveParameterSource = _server.GetParameterSource(Channel, Node);

                    if (_driveParameterSource != null)
                    {
                        _driveParameterSource.ConnectionChanged += Server_ConnectionChanged;
                    }
                }
            }

            // Handing the same updater to the writer and the reader lets their transfers report
            // into this upload's progress.
            _fsoFirmwareUploaderProgressUpdater = progressUpdater;

            if (_fsoFileWriter != null)
            {
                _fsoFileWriter.Initialize(_fsoFirmwareUploaderProgressUpdater);
            }

            if (_fsoFileReader != null)
            {
                _fsoFileReader.Initialize(_fsoFirmwareUploaderProgressUpdater);
            }
        }

        /// <inheritdoc/>
        public WorkHandlerResult ReadFsoDynFileFromFsoModule(int operationProgress)
        {
            // The elapsed time is measured only for the debug log. Whatever Read returns,
            // including null, is stored in the context, and the step returns Succeeded.
            var stopWatch = new Stopwatch();

            stopWatch.Start();

            _fsoWorkHandlerContext.ModuleFsoDynDatContent = _fsoFileReader.Read(
                Channel,
                Node,
                FsoDynDatFileName,
                operationProgress,
                _constraints.ReadingDynDatEstimatedTimeInMs);

            stopWatch.Stop();

            _logger.Debug(string.Format("Time to receive {0} file in milliseconds: {1}, content length = {2}", FsoDynDatFileName, stopWatch.ElapsedMilliseconds, _fsoWorkHandlerContext.ModuleFsoDynDatContent?.Length));

            return ProgressState.Succeeded;
        }

        /// <inheritdoc/>
        public WorkHandlerResult ReadFsoDynFileFromFsoPackage(int operationProgress)
        {
            // The context field is cleared to an empty array first, so a failed read leaves empty
            // content rather than data from an earlier run. The while (true) runs at most once:
            // each break jumps to the failure path, and success returns from inside the loop.
            var message = _localizationProvider.GetTranslation("ReadingModuleData");

            Stream stream = null;

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            _fsoWorkHandlerContext.PackageFsoDynContent = Array.Empty<byte>();

            while (true)
            {
                stream = _fsoPackageReader.GetContent(FsoDynDatFileName);

                // A null stream, Stream.Null and a zero-length stream are all handled alike as a
                // missing file.
                if (stream == null)
                {
                    _logger.Error("Failed to get dyn dat file from Fso package!");
                    break;
                }
                else if (stream == Stream.Null)
                {
                    _logger.Error("Failed to get dyn dat file from Fso package!");
                    break;
                }
                else if (stream.Length == 0)
                {
                    _logger.Error("Failed to get dyn dat file from Fso package!");
                    break;
                }

                // Progress is added only after the content has been copied. The failure path below
                // neither advances progress nor finishes it.
                _fsoWorkHandlerContext.PackageFsoDynContent = _streamConverter.ToArray(stream);

                _logger.Debug(string.Format("Fso package {0} file content length: {1}", FsoDynDatFileName, _fsoWorkHandlerContext.PackageFsoDynContent?.Length));

                _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                    _fsoFirmwareUploaderProgressUpdater.CurrentProgress + operationProgress;

                return ProgressState.Succeeded;
            }

            message = string.Format(_localizationProvider.GetTranslation("ReadPackageFileError"), FsoDynDatFileName);

            return new WorkHandlerResult(ProgressState.Failed, message);
        }

        /// <summary>
        /// The result of TryToReadMessages is ignored. The step adds its full operationProgress and
        /// succeeds even if messages remain unread.
        /// </summary>
        public WorkHandlerResult ReadMessagesWorkerStep(int operationProgress)
        {
            _logger.Debug("Entered read FSO messages step...");

            var message = _localizationProvider.GetTranslation("ReadingModuleData");

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            TryToReadMessages();

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                _fsoFirmwareUploaderProgressUpdater.CurrentProgress + operationProgress;

            _logger.Debug("Read FSO messages step finished.");

            return ProgressState.Succeeded;
        }

        /// <summary>
        /// Progress is added only after RebootDrive returns true. A failed reboot finishes the
        /// progress through ReturnFailedState.
        /// </summary>
        public WorkHandlerResult RebootDriveWorkerStep(int operationProgress)
        {
            var message = "";

            message = _localizationProvider.GetTranslation("RebootingDrive");

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            if (!RebootDrive())
            {
                _logger.Error("FSO uploading: Drive reboot failed.");

                message = _localizationProvider.GetTranslation("DriveRebootFailed");

                return ReturnFailedState(message);
            }

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                _fsoFirmwareUploaderProgressUpdater.CurrentProgress + operationProgress;

            return ProgressState.Succeeded;
        }

        /// <summary>
        /// Shared failure exit for the steps: it ends the progress display with the message and
        /// then wraps the message in a Failed result.
        /// </summary>
        public WorkHandlerResult ReturnFailedState(string message)
        {
            _fsoFirmwareUploaderProgressUpdater.FinishProgress(message);

            return new WorkHandlerResult(ProgressState.Failed, message);
        }

        /// <inheritdoc/>
        public WorkHandlerResult UpdateLastFsoDiagnoseEventInContext(int operationProgress)
        {
            // Uses the same split as authorization, 1 before the query and operationProgress - 1
            // after it. The event returned for the drive is stored in the context unchecked, and
            // the step always succeeds.
            var message = "";

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                    _fsoFirmwareUploaderProgressUpdater.CurrentProgress + 1;

            message = _localizationProvider.GetTranslation("ReadingLastFsoError");

            _fsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);

            _fsoWorkHandlerContext.LastDiagnoseEvent = _fsoDiagnoseEventProvider.GetLastFsoDiagnoseEvent(_drive);

            _fsoFirmwareUploaderProgressUpdater.CurrentProgress =
                _fsoFirmwareUploaderProgressUpdater.CurrentProgress + operationProgress - 1;

            return ProgressState.Succeeded;
        }

        /// <summary>
        ///     Waits a certain amount of time while updating the progress bar at the same time.
        /// </summary>
        /// <param name="estimatedProgress"> The estimated progress that will be added to the progress bar.</param>
        /// <param name="timeout"> Overall time that should wait.</param>
        /// <param name="message"> The message to show in progress bar.</param>
        /// <returns>
        ///     A completed result after waiting.
        /// </returns>
        public WorkHandlerResult Wait(int estimatedProgress, int timeout, string message)
        {
            // progressCount is the integer quotient timeout / estimatedProgress, and it is passed
            // to the updater together with estimatedProgress. For example, timeout 3000 and
            // estimatedProgress 4 give 750. An estimatedProgress of 0 is turned into 1 to avoid
            // division by zero, and any quotient of 0 or below (timeout 3 with estimatedProgress 4
            // gives 0) is raised to 1. The wait cannot be cancelled.
            int progressCount;

            if (estimatedProgress == 0)
            {
                estimatedProgress = 1;
            }

            progressCount = timeout / estimatedProgress;

            if (progressCount <= 0)
            {
                progressCount = 1;
            }

            _fsoFirmwareUploaderProgressUpdater.Wait(estimatedProgress, progressCount, message, CancellationToken.None);

            return ProgressState.Succeeded;
        }

        /// <inheritdoc/>
        public WorkHandlerResult WriteFile(string fsoFileName, int trials, int estimatedProgressForWriting)
        {
            // The while (true) runs at most once, so each break leads to the Failed result with
            // the message set just before it. Failure here does not finish the progress, which
            // lets WriteFileWithRebooting retry after it.
            var message = "";

            Stream stream = null;

            while (true)
            {
                stream = _fsoPackageReader.GetContent(fsoFileName);

                if (stream == null)
                {
                    _logger.Error($"Failed to get {fsoFileName} from Fso package!");
                    message = string.Format(_localizationProvider.GetTranslation("ReadPackageFileError"), fsoFileName);
                    break;
                }
                else if (stream == Stream.Null)
                {
                    _logger.Error($"Failed to get {fsoFileName} from Fso package!");
                    message = string.Format(_localizationProvider.GetTranslation("ReadPackageFileError"), fsoFileName);
                    break;
                }
                else if (stream.Length == 0)
                {
                    _logger.Error($"Failed to get {fsoFileName} from Fso package!");
                    message = string.Format(_localizationProvider.GetTranslation("ReadPackageFileError"), fsoFileName);
                    break;
                }

                // The writer gets the retry count and the progress estimate, so retries and
                // progress updates for the transfer happen inside Write.
                if (!_fsoFileWriter.Write(Channel, Node, stream, fsoFileName, trials, estimatedProgressForWriting))
                {
                    _logger.Error($"Failed to write {fsoFileName} to Fso module!");

                    message = string.Format(_localizationProvider.GetTranslation("UploadFileFailed"), fsoFileName);

                    break;
                }

                return ProgressState.Succeeded;
            }

            return new WorkHandlerResult(ProgressState.Failed, message);
        }

        /// <inheritdoc/>
        public WorkHandlerResult WriteFileWithRebooting(string fsoFileName, int trials, int estimatedProgressForWriting)
        {
            // On a first failure, it re-checks the drive, rewinds the progress, reboots, checks
            // again and writes once more. A null result from the first write also takes this retry
            // path. A failed check is returned as-is, which for the server or drive check means a
            // Failed state without a message.
            var previousProgress = _fsoFirmwareUploaderProgressUpdater.CurrentProgress;

            WorkHandlerResult result = null;

            result = WriteFile(fsoFileName, trials, estimatedProgressForWriting);

            if (result != null && result.Status == ProgressState.Succeeded)
            {
                return result;
            }

            result = CheckConstraints();

            if (result == null || result.Status != ProgressState.Succeeded)
            {
                return result;
            }

            // Rewinding to the value saved before the first attempt keeps the retried write from
            // counting its progress twice.
            _fsoFirmwareUploaderProgressUpdater.CurrentProgress = previousProgress;

            // A reboot failure returns Failed without calling ReturnFailedState, so the progress
            // is not finished here.
            if (!RebootDrive())
            {
                return new WorkHandlerResult(
                    ProgressState.Failed,
                    _localizationProvider.GetTranslation("RebootDriveError"));
            }

            result = CheckConstraints();

            if (result == null || result.Status != ProgressState.Succeeded)
            {
                return result;
            }

            return WriteFile(fsoFileName, trials, estimatedProgressForWriting);
        }

        /// <summary>
        /// The handler is removed before the event is disposed, so that a later connection change
        /// cannot touch a disposed ManualResetEventSlim. The file reader and writer were passed
        /// into the constructor, yet they are disposed here. Each field is nulled after release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_driveParameterSource != null)
                    {
                        _driveParameterSource.ConnectionChanged -= Server_ConnectionChanged;

                        _driveParameterSource = null;
                    }

                    if (_operationFinished != null)
                    {
                        _operationFinished.Dispose();

                        _operationFinished = null;
                    }

                    if (_fsoFileReader != null)
                    {
                        _fsoFileReader.Dispose();

                        _fsoFileReader = null;
                    }

                    if (_fsoFileWriter != null)
                    {
                        _fsoFileWriter.Dispose();

                        _fsoFileWriter = null;
                    }
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// The event is reset before Reboot is called, so a connection change raised during the
        /// reboot still counts. Any exception, including one from a null drive, is logged and
        /// turned into false.
        /// </summary>
        private bool RebootDrive()
        {
            try
            {
                _logger.Info("Rebooting...");

                _operationFinished.Reset();

                if (!_drive.Reboot())
                {
                    _logger.Error("Drive reboot failed.");

                    return false;
                }

                _logger.Info("Waiting for the drive connection...");

                // A timeout here is only logged, and the method still returns true. So the wait
                // only bounds how long the caller is held up.
                if (!_operationFinished.Wait(_constraints.TimeoutAfterFsoReset))
                {
                    _logger.Debug("Drive connection was not restored within the timeout.");
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.ToString());

                return false;
            }
        }

        /// <summary>
        ///     Tries to reset FSO module many times.
        /// </summary>
        /// <param name="numberOfTrials"> The number of repeats.</param>
        /// <returns>
        ///     - true if the operation is successful.
        ///     - false otherwise.
        /// </returns>
        private bool TryToResetFso(int numberOfTrials)
        {
            // With numberOfTrials 0 or less, no reset is attempted and false is returned. With 3
            // trials that all fail, it makes three calls and sleeps three times, including after
            // the last failure.
            var trials = 0;

            while (trials < numberOfTrials)
            {
                if (!_server.ResetFSOModule(Channel, Node))
                {
                    _logger.Error($"FSO reset, try {trials + 1} - failed.");

                    Thread.Sleep(_constraints.WaitTimeoutAfterResetFsoFail);
                }
                else
                {
                    _logger.Info($"FSO reset, try {trials + 1} - succeeded.");

                    return true;
                }

                trials++;
            }

            return false;
        }

        /// <summary>
        ///     Tries to authorize many times.
        /// </summary>
        /// <param name="numberOfTrials"> The number of repeats.</param>
        /// <returns></returns>
        private bool TryToAuthorize(int numberOfTrials)
        {
            // The password comes from the shared context, so the context must be set by Initialize
            // first. With numberOfTrials 0 or less, false is returned at once.
            var trials = 0;

            while (trials < numberOfTrials)
            {
                Thread.Sleep(_constraints.AuthorizationTimeout);

                if (!_safetyAuthorizer.Authorize(_drive, _fsoWorkHandlerContext.Password))
                {
                    _logger.Debug($"FSO uploading: Trial {trials + 1} - Authorization is failed at the module.");
                }
                else
                {
                    _logger.Info("FSO uploading: Authorization succeeded at the module.");

                    return true;
                }

                trials++;
            }

            return false;
        }

        /// <summary>
        /// Reads until the module answers no_msg_read, for at most MaxMessagesCount calls. For
        /// example, with a limit of 10 and 3 pending messages, it makes 4 calls, logs 3 messages
        /// and returns true. If the limit is reached first, it returns false.
        /// </summary>
        private bool TryToReadMessages()
        {
            _logger.Info("Trying to read SAP messages from FSO module...");

            SapMsg result;

            for (var triyng = 0; triyng < _constraints.MaxMessagesCount; triyng++)
            {
                result = _server.ReadMessageFromFSOModule(Channel, Node);

                if (result == SapMsg.no_msg_read)
                {
                    return true;
                }

                _logger.Info(string.Format("SAP message: {0}", result));
            }

            _logger.Info("Can not read all SAP messages.");

            return false;
        }

        /// <summary>
        /// Events are ignored while the signal is already set, which is the state outside a reboot
        /// wait. Only the event type is checked, and null arguments are skipped through the
        /// null-conditional.
        /// </summary>
        private void Server_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (_operationFinished.IsSet)
            {
                return;
            }

            if (e?.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                _operationFinished.Set();
            }
        }

        #endregion Methods
    }
}
