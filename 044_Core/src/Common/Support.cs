/*
 * Collects diagnostic data for the active drive into temporary files, keeps an in-memory copy of
 * each, and lets the user save the collection as one zip archive. The public entry point validates
 * the server, the active drive and its parameter source, then hands off to a private overload that
 * runs the collection on a BackgroundWorker behind a cancellable progress dialog. The worker, its
 * completion handler and the cancel delegate share the static `_zipStreams` list and the `_quit`
 * flag. `Save` reserves each temp path, and `AddToZip` copies each file into memory, so the temp
 * files can be deleted before the archive is written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Xml.Serialization;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.UserControls.Dialogs;
using Unity;
using Microsoft.Win32;
using Core.Utils;

namespace Core.Common
{
    public static class Support
    {
        #region Fields

        /// <summary>
        /// In-memory copies of every collected file, keyed by full temp path. The list is cleared
        /// at the start of each run and read by the completion handler to build the archive.
        /// </summary>
        private static List<ZipStream> _zipStreams;
        /// <summary>
        /// Set by the cancel delegate so that the completion handler skips both its error branch
        /// and the save dialog after the user cancels.
        /// </summary>
        private static bool _quit;

        #endregion

        #region Constructors

        static Support()
        {
            _zipStreams = new List<ZipStream>();
            _quit = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Erstellt das Support-Paket.
        /// </summary>
        /// <param name="button">Optionaler Button, der während der Erstellung deaktiviert wird</param>
        public static void CreateSupportPackage(UIElement button = null)
        {
            IServer server = null;
            IDriveParameterSource parameterSource = null;
            int driveNode = 0;
            int channel = 0;
            string res;

            // Disabled for the whole operation. Each early return below re-enables it; on success
            // the worker's completion handler re-enables it instead.
            if (button != null)
                button.IsEnabled = false;

            // Resolved by type from the Unity container and cast with `as`, so a failed cast also
            // ends up in the null branch.
            server = InstanceContainer.UnityContainer.Resolve(typeof (IServer)) as IServer;
            if (server == null)
            {
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("Support/ServerNull"), InstanceContainer.Localization.GetTranslation("Support/Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                if (button != null)
                    button.IsEnabled = true;
                return;
            }

            if (InstanceContainer.ActiveDriveService.ActiveDrive == null)
            {
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("Support/NoActiveDrv"), InstanceContainer.Localization.GetTranslation("Support/Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                if (button != null)
                    button.IsEnabled = true;
                return;
            }

            // Channel and node of the active drive select which parameter source the server
            // returns.
            driveNode = InstanceContainer.ActiveDriveService.ActiveDrive.DriveNode;
            channel = InstanceContainer.ActiveDriveService.ActiveDrive.Channel;

            parameterSource = (IDriveParameterSource)server.GetParameterSource(channel, driveNode);

            if (parameterSource == null)
            {
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("Support/DriveNull"), InstanceContainer.Localization.GetTranslation("Support/Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                if (button != null)
                    button.IsEnabled = true;
                return;
            }

            // An empty string means the background run has started, not that the package is
            // finished. Any other text is the permission error produced by `Save` and is shown as
            // a warning.
            res = CreateSupportPackage(server, parameterSource, button);

            if (res != string.Empty)
            {
                MessageBox.Show(res, InstanceContainer.Localization.GetTranslation("Support/Warning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                if (button != null)
                    button.IsEnabled = true;
                return;
            }
        }

        /// <summary>
        /// Returns at once after starting the worker, with string.Empty, or with the error text if
        /// the first temp path cannot be reserved. All further results are reported through the
        /// worker's event handlers.
        /// </summary>
        private static string CreateSupportPackage(IServer server, IDriveParameterSource parameterSource, UIElement button)
        {
            string backupFileName;

            // Drops entries from a previous run so the archive only holds files gathered now.
            _zipStreams.Clear();

            // On failure `Save` puts the localized error message into the out parameter, so it is
            // returned to the caller as-is.
            if (!Save("parameter.xml", out backupFileName))
                return backupFileName;

            ProgressDialog progressDialog = new ProgressDialog(false, InstanceContainer.Localization);
            progressDialog.Description = InstanceContainer.Localization.GetTranslation("Support/CreatingSupportpackage");
            progressDialog.CancelButtonVisibility = Visibility.Visible;
            progressDialog.ProgressBarVisibility = Visibility.Visible;

            progressDialog.CreateCustomWindow();

            // Cancellation is cooperative: the worker only stops at the `CancellationPending`
            // checks between collection steps.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;

            // Steps run in this order: parameter backup, version, fault log, per-fault data, fault
            // logbook, device info. The captured `backupFileName` is reassigned by each `Save`
            // call, so every step writes to its own temp path.
            worker.DoWork += delegate(object param0, DoWorkEventArgs param1)
                             {
                                 FileStream stream;
                                 XmlSerializer serializer;
                                 Version version;
                                 FaultLogger logger;
                                 IList<FaultLogMessage> messages;
                                 List<FaultLogEntry> entries;
                                 OpcAddress address;
                                 byte[] data;
                                 byte[] logData;

                                 // Reset per run because the flag is static and would otherwise
                                 // still be true from an earlier cancelled run.
                                 _quit = false;

                                 if (worker.CancellationPending)
                                     return;

                                 //Parameter:
                                 ParameterWriter.BackupParametersToZip(server, parameterSource, backupFileName, worker);

                                 if (worker.CancellationPending)
                                     return;

                                 // `AddToZip` ignores a path it already holds and logs, rather
                                 // than throws, when the backup did not produce a file.
                                 Support.AddToZip(backupFileName);

                                 //Version:
                                 version = Version.Instance;
                                 // Fills the shared `Version` instance before serializing it, so
                                 // the written file carries the application title and the time of
                                 // this run.
                                 version.DCLevel = Helpers.ApplicationTitle;
                                 version.CreationTime = DateTime.Now;

                                 if (!Support.Save("version.xml", out backupFileName))
                                 {
                                     Logger.Instance.Error("Could not create the version file.");
                                     return;
                                 }

                                 stream = new FileStream(backupFileName, FileMode.Create);
                                 serializer = new XmlSerializer(Version.Instance.GetType());
                                 serializer.Serialize(stream, Version.Instance);
                                 stream.Close();
                                 Support.AddToZip(backupFileName);

                                 if (worker.CancellationPending)
                                     return;

                                 //Faults:
                                 logger = (FaultLogger)InstanceContainer.ActiveDriveService.ActiveDrive.GetFaultLogger();
                                 // The same message list is walked twice: once to build the XML
                                 // fault log and once to fetch the extra data linked by `FileRef`.
                                 messages = logger.GetMessages();
                                 entries = new List<FaultLogEntry>();

                                 foreach (var message in messages)
                                 {
                                     // The fault code is the message text parsed as an unsigned
                                     // integer. For example "42" becomes "42", while "abc"
                                     // (FormatException) or "-5" (OverflowException) becomes "-".
                                     string faultCode = string.Empty;
                                     try
                                     {
                                         faultCode = string.Format("{0}", Convert.ToUInt32(message.Text));
                                     }
                                     catch
                                     {
                                         faultCode = "-";
                                     }

                                     FaultLogEntry entry = new FaultLogEntry();
                                     entry.Time = message.Time;
                                     entry.Drive = message.Drive;
                                     entry.FaultCode = faultCode;
                                     entry.Type = message.Type;
                                     entry.AuxCode = message.AuxCode;
                                     entry.Description = message.Description;
                                     entry.Extra = message.Extra;
                                     entry.FileRef = message.FileRef;
                                     entries.Add(entry);
                                 }

                                 // A failed `Save` here ends the whole worker run, so the later
                                 // files are not collected. The completion handler still runs and
                                 // offers the files gathered so far.
                                 if (!Support.Save("faultlog.xml", out backupFileName))
                                 {
                                     Logger.Instance.Error("Could not create the fault log file.");
                                     return;
                                 }

                                 stream = new FileStream(backupFileName, FileMode.Create);
                                 serializer = new XmlSerializer(typeof (List<FaultLogEntry>));
                                 serializer.Serialize(stream, entries);
                                 stream.Close();
                                 Support.AddToZip(backupFileName);

                                 if (worker.CancellationPending)
                                     return;

                                 // Channel and node for the file reads come from the drive's own
                                 // address, parsed by `OpcAddress`.
                                 address = new OpcAddress(parameterSource.DriveProperties.Address);

                                 foreach (var message in messages)
                                 {
                                     // Only messages that reference a stored data record have
                                     // anything to download.
                                     if (message.FileRef == null)
                                         continue;

                                     // A non-zero return code is treated as a failed read, and
                                     // that message is skipped without ending the run.
                                     if (server.ReadFile(address.Channel, address.Node, "protokoll_struktur_objekt", "18 " + message.FileRef, out data) != 0)
                                         continue;

                                     // The temp name is built from the reference number, for
                                     // example FileRef 7 gives "7_FaultParam", so each fault's
                                     // data lands in a separate file.
                                     uint? fileRef = message.FileRef;
                                     if (!Support.Save(fileRef + "_FaultParam", out backupFileName))
                                     {
                                         Logger.Instance.Error("Could not create the fault data file.");
                                         return;
                                     }

                                     stream = new FileStream(backupFileName, FileMode.Create);
                                     stream.Write(data, 0, data.Length);
                                     stream.Close();
                                     Support.AddToZip(backupFileName);
                                 }

                                 // The return code of this read is not checked; whether the
                                 // logbook is written depends only on `logData` being non-null.
                                 server.ReadFile(address.Channel, address.Node, "protokoll_struktur_objekt", "17 h", out logData);

                                 if (logData != null)
                                 {
                                     if (!Support.Save("faultlogbook.bin", out backupFileName))
                                     {
                                         Logger.Instance.Error("Could not create the fault log book file.");
                                         return;
                                     }

                                     stream = new FileStream(backupFileName, FileMode.Create);
                                     stream.Write(logData, 0, logData.Length);
                                     stream.Close();
                                     Support.AddToZip(backupFileName);
                                 }

                                 //Geräteinformationen:
                                 var list = new List<DevInfoEntry>();
                                 // Queries every value of the `DevInfoCode` enum, so a new code
                                 // added to the enum is included automatically.
                                 foreach (DevInfoCode infoCode in Enum.GetValues(typeof(DevInfoCode)))
                                 {
                                     DevInfo info = (DevInfo)InstanceContainer.ActiveDriveService.ActiveDrive.GetDeviceInfo(infoCode);
                                     list.Add(new DevInfoEntry(info.ValueString, info.InfoCode, info.Value, info.DisplayFormat));
                                 }

                                 // Unlike the earlier steps, a failure here is only logged. This
                                 // is the last step, so nothing is skipped by it.
                                 if (Support.Save("deviceInfos.xml", out backupFileName))
                                 {
                                     stream = new FileStream(backupFileName, FileMode.Create);
                                     serializer = new XmlSerializer(typeof (List<DevInfoEntry>));
                                     serializer.Serialize(stream, list);
                                     stream.Flush();
                                     stream.Close();
                                     Support.AddToZip(backupFileName);
                                 }
                                 else
                                 {
                                     Logger.Instance.Error("Could not create the device information file.");
                                 }
                             };

            // BackgroundWorker raises this on the context captured by `RunWorkerAsync`, which is
            // started on the UI thread below.
            worker.RunWorkerCompleted += delegate(object param0, RunWorkerCompletedEventArgs param1)
                                         {
                                             // An exception thrown in DoWork arrives here as
                                             // `Error`. After a cancel, `_quit` is true and
                                             // neither branch runs, because the cancel delegate
                                             // has already cleaned up and closed the dialog.
                                             if (!_quit && param1.Error != null)
                                             {
                                                 progressDialog.CloseCustomWindow();
                                                 Support.DeleteFiles(_zipStreams);
                                                 Logger.Instance.Error("Creating the support package failed: " + param1.Error.Message);
                                                 MessageBox.Show(param1.Error.Message, InstanceContainer.Localization.GetTranslation("Support/Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                             }
                                             else if (!_quit)
                                             {
                                                 progressDialog.CloseCustomWindow();

                                                 // The temp files can be deleted before compressing
                                                 // because `_zipStreams` already holds their contents
                                                 // in memory.
                                                 Support.DeleteFiles(_zipStreams);

                                                 try
                                                 {
                                                     // Synchronous so the save dialog and compression
                                                     // finish before the button is re-enabled below. Any
                                                     // exception from the dialog, delete or compression
                                                     // is only logged.
                                                     ThreadUtil.ExecuteInUiThreadSynchronous(
                                                         delegate()
                                                         {
                                                             string filter = "Zip (*.zip)|*.zip";
                                                             string fileName;
                                                             SaveFileDialog saveDialog = new SaveFileDialog();
                                                             saveDialog.CheckFileExists = false;
                                                             saveDialog.OverwritePrompt = true;
                                                             saveDialog.Filter = filter;
                                                             saveDialog.AddExtension = true;

                                                             if (saveDialog.ShowDialog() == true)
                                                             {
                                                                 fileName = saveDialog.FileName;
                                                                 // The existing file is removed first so that
                                                                 // compression writes a fresh archive instead of
                                                                 // adding to the old one.
                                                                 if (File.Exists(fileName))
                                                                     File.Delete(fileName);

                                                                 var zip = new Compressor();
                                                                 zip.Compress(fileName, _zipStreams);
                                                             }
                                                         });
                                                 }
                                                 catch (Exception ex)
                                                 {
                                                     Logger.Instance.Error("Creating the support package failed: " + ex.Message);
                                                 }
                                             }

                                             // Runs on every outcome, including error and cancel,
                                             // so the button never stays disabled after the worker
                                             // ends.
                                             if (button != null)
                                                 button.IsEnabled = true;
                                         };

            // Runs when the user presses Cancel in the progress dialog. It asks the worker to
            // stop, tells `ParameterWriter` to stop its backup, and tells the completion handler
            // to do nothing.
            progressDialog.CancelProcedure = delegate()
                                             {
                                                 worker.CancelAsync();
                                                 ParameterWriter.CancelBackup();
                                                 // Set before the files are deleted so the completion
                                                 // handler, which may run afterwards, does not show a
                                                 // dialog or delete them again.
                                                 _quit = true;
                                                 Support.DeleteFiles(_zipStreams);
                                                 progressDialog.CloseCustomWindow();
                                                 MessageBox.Show(InstanceContainer.Localization.GetTranslation("Support/SupportPackageCanceled"), InstanceContainer.Localization.GetTranslation("Support/Support"), MessageBoxButton.OK, MessageBoxImage.Hand);
                                             };

            // Started through the UI thread so that the completion event is marshalled back to it.
            ThreadUtil.ExecuteInUiThread(delegate() { worker.RunWorkerAsync(); });

            return string.Empty;
        }

        /// <summary>
        /// Adds a file to `_zipStreams` by reading it fully into memory. A path already in the list
        /// is ignored, and a missing file is only logged.
        /// </summary>
        private static void AddToZip(string fileName)
        {
            FileStream fileStream;
            MemoryStream memoryStream;

            foreach (var zipStream in _zipStreams)
            {
                if (zipStream.FileName == fileName)
                    return;
            }

            if (!File.Exists(fileName))
            {
                Logger.Instance.Error("File " + fileName + " not found.");
                return;
            }

            // The memory stream is sized to the file length and filled through its internal buffer
            // with a single `Read` call. The length is cast to int, so the file must fit in one
            // array.
            fileStream = File.OpenRead(fileName);
            memoryStream = new MemoryStream();
            memoryStream.SetLength(fileStream.Length);
            fileStream.Read(memoryStream.GetBuffer(), 0, (int)fileStream.Length);
            memoryStream.Flush();
            fileStream.Close();

            // The stored name is the full temp path, which `DeleteFiles` later uses to remove the
            // file on disk.
            _zipStreams.Add(new ZipStream { FileName = fileName, Stream = memoryStream });
        }

        /// <summary>
        /// Reserves a path in the temp folder. On success the out parameter is the path and any old
        /// file there is deleted; on failure it carries a localized error text and the method
        /// returns false.
        /// </summary>
        private static bool Save(string fileName, out string backupFileName)
        {
            string path;
            FileIOPermission permissionDialog;

            // `Path.GetTempPath` ends with a directory separator, so plain concatenation gives a
            // valid path, for example the temp folder plus "faultlog.xml".
            path = Path.GetTempPath() + fileName;
            permissionDialog = new FileIOPermission(FileIOPermissionAccess.AllAccess, path);

            try
            {
                // Demands full access to the path and turns a SecurityException into the error
                // text below instead of letting it propagate.
                permissionDialog.Demand();
            }
            catch (SecurityException e)
            {
                backupFileName = InstanceContainer.Localization.GetTranslation("Support/NoPermission") + " " + path + " "
                                 + InstanceContainer.Localization.GetTranslation("Support/Permissions") + Environment.NewLine
                                 + InstanceContainer.Localization.GetTranslation("Support/ErrorMessage") + " " + e.Message;

                return false;
            }

            // Each run starts from an empty file, so leftovers from an earlier package never get
            // mixed in.
            if (File.Exists(path))
                File.Delete(path);

            backupFileName = path;

            return true;
        }

        /// <summary>
        /// Builds the archive at a fixed temp path instead of a user-chosen one, passing
        /// "SupportFiles" as the third argument to `Compress`. The method returns false only when
        /// `Save` cannot reserve that path.
        /// </summary>
        private static bool CreateZipFile(List<ZipStream> supportFiles, out string zipFileName)
        {
            var res = Save("DiagnoseUnterstützungDateien.zip", out zipFileName);
            if (!res)
                return false;

            var zip = new Compressor();
            zip.Compress(zipFileName, supportFiles, "SupportFiles");
            return true;
        }

        /// <summary>
        /// Deletes the temp files behind the given entries but leaves the list and its in-memory
        /// streams untouched, so they can still be compressed.
        /// </summary>
        private static void DeleteFiles(List<ZipStream> files)
        {
            foreach (var file in files)
            {
                if (File.Exists(file.FileName))
                    File.Delete(file.FileName);
            }
        }

        /// <summary>
        /// Reads every `DevInfoCode` from the given drive in enum order, the same query the worker
        /// performs inline.
        /// </summary>
        private static List<DevInfo> GetDeviceInfos(IActiveDrive drive)
        {
            return Enum.GetValues(typeof(DevInfoCode))
                .Cast<DevInfoCode>()
                .Select(code => (DevInfo)drive.GetDeviceInfo(code))
                .ToList();
        }

        #endregion
    }
}
