using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Xml;
using Core.Backup;
using Core.Bluetooth;
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Properties;
using Core.UserControls.Dialogs;
using Unity;
using UffTool;
using UffTool.UffSections;

namespace Core.Backup
{
    /// <summary>
    /// Creates a parameter backup file (*.acx) based on the source information. Backup data is read from the drive
    /// and encoded into application binary format before it is packed into the ACX backup package.
    /// </summary>
    public class BackupCreator : IBackupCreator
    {
        // Logger:
        private readonly ICustomLogger logger;

        // Data to store packed data is forwarded to the caller:
        private IBackupDataConverter backupDataConverter;
        private IBackupFileItemFactory backupFileItemFactory;
        private IBackupFileItemsReader fileItemsReader;

        // The current item list backup process is assumed to operate with the one instance of NSD service:
        private BackupRestore process;

        // Module to communicate with drive via bluetooth:
        private IBluetoothConnection bluetoothConnection;

        // System settings:
        private ICoreSettings settings;

        // Delegate to initiate UI actions is called through this:
        private IDispatcherProxy dispatcherProxy;

        // Used to create temporary backup files:
        private System.IO.Abstractions.IFileSystem fileSystem;

        // Localization provider is used when localization progress updates:
        private ILocalizationProvider localization;

        // Used to write backup parameters to global content:
        private IParameterFileContainer parameterFileContainer;

        // Generic class that handles writing parameter content and other information to given file / stream:
        private IParameterFileWriter parameterFileWriter;

        // Used to resolve the compressor:
        private IUnityContainer unityContainer;

        /// <summary>
        /// Parameter set file backup operation gets required settings, unity container etc. references.
        /// </summary>
        public BackupCreator(
                ILocalizationProvider localizationProvider,
                System.IO.Abstractions.IFileSystem fileSystem,
                ICustomLogger logger,
                IDispatcherProxy dispatcherProxy,
                IParameterFileContainer parameterFileContainer,
                IParameterFileWriter parameterFileWriter,
                IBackupFileItemFactory backupFileItemFactory,
                IBackupDataConverter backupDataConverter,
                IBackupFileItemsReader backupFileItemsReader,
                ICoreSettings coreSettings,
                IUnityContainer unityContainer,
                IBluetoothConnection bluetoothConnection)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
            this.dispatcherProxy = dispatcherProxy;
            this.unityContainer = unityContainer;

            this.parameterFileContainer = parameterFileContainer;
            this.parameterFileWriter = parameterFileWriter;

            this.backupFileItemFactory = backupFileItemFactory;
            this.backupDataConverter = backupDataConverter;
            this.fileItemsReader = backupFileItemsReader;

            this.settings = coreSettings;
            this.localization = localizationProvider;

            this.bluetoothConnection = bluetoothConnection;
        }

        /// <summary>
        /// Parameters of an offline drive are written into a copy of its original ACX file, saved with the given name.
        /// BackgroundWorker is used to share information with calling module.
        /// CancellationPending flag is monitored for cancel purposes.
        /// </summary>
        public void BackupOfflineParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename,
            BackgroundWorker worker)
        {
            if (parameterSource == null)
            {
                logger.Info("Serialization failed, no database object, no data file is written.");
                return;
            }

            if (string.IsNullOrEmpty(filename))
            {
                logger.Info("Parameter backup to file ACX from offline drive failed, no file name.");
                return;
            }

            if (worker == null)
            {
                logger.Info("Parameter backup to file ACX from offline drive failed, no background worker.");
                return;
            }

            ParameterFileContent softwareFileContent = new ParameterFileContent(parameterSource, worker);

            try
            {
                // Monitor RBCS write flag while pending:
                if (worker.WorkerSupportsCancellation)
                {
                    if (worker.CancellationPending)
                    {
                        logger.Info("File save operation cancelled background worker activity, no file is written.");
                        return;
                    }
                }

                // The original ACX path is the source archive that gets decompressed; it is also
                // the container key for the copy.
                string zipPassword = parameterSource?.DriveProperties?.OrginalFileName;
                if (string.IsNullOrEmpty(zipPassword))
                { this.logger.Warn("Parameter file content serialization failed, no database from drive, no file name."); return; }
                if (!fileSystem.File.Exists(zipPassword))
                {
                    this.logger.Warn("Parameter file content serialization failed, original file does not exist: " + zipPassword + ", no new ACX file written.");
                    return;
                }

                // Compress:
                var compressor = unityContainer.Resolve<ICompressor>();

                // 1) Decompress the original file:
                var parameterArchiveFiles = compressor.Decompress(zipPassword);
                // An empty or unreadable original gives no file at all rather than an ACX without
                // content.
                if (parameterArchiveFiles.Count == 0)
                {
                    this.logger.Warn("Parameter file content serialization failed, no data in the original ACX file: " + zipPassword + ", files: 0");
                    return;
                }

                // 2) Archive ZIP container of original file is not created via compressor, but Save As file formatter.
                // Archive ZIP container is saved with the new name:
                parameterFileContainer.AddOrReplace(zipPassword, parameterArchiveFiles);

                // 3) Original ACX ZIP container files list is retrieved and saved with the new name:
                parameterArchiveFiles = parameterFileContainer.GetItem(zipPassword);
                // The original's entries are registered under the new name, so the edit below
                // changes only the copy's entry, not the original's.
                parameterFileContainer.AddOrReplace(filename, parameterArchiveFiles);

                // 4) Store current source fill to a new saved ACX ZIP archive, but first retrieve by a new name:
                parameterArchiveFiles = parameterFileContainer.GetItem(filename);

                // When the archive is empty nothing is rewritten, and the compress below writes it
                // as it was copied.
                if (parameterArchiveFiles.Count > 0)
                {
                    // New streams are replaced / added to an ACX ZIP archive:
                    this.StoreOfflineParametersToArchive(filename, softwareFileContent.ParameterList, parameterArchiveFiles);
                }

                // Read all files from ACX container where to store parameters:
                parameterArchiveFiles = parameterFileContainer.GetItem(filename);

                // Again zip data into file; if it fails we may run for too much memory:
                try
                {
                    // Compress failures only log; the method still returns normally, so callers
                    // cannot tell success from failure.
                    if (!compressor.Compress(filename, parameterArchiveFiles))
                    {
                        this.logger.Warn("Backup Parameters to file ACX failed, file: " + filename + " named: ");
                    }
                }
                catch (Exception ex)
                {
                    this.logger.Warn(string.Format("Backup Parameters to file ACX failed, file: {0}, exception, type: {1} message: {2}",
                        filename, ex.GetType(), ex.Message));
                }

                // Close filename that is currentltly opened:
                parameterFileContainer.RemoveItem(filename);
            }
            finally
            {
                // Content holds opened files and they must be released.
                if (softwareFileContent != null)
                {
                    softwareFileContent.Dispose();
                }
            }
        }

        /// <summary>
        /// Parameters will be backed from drive. Data CSV formatted structure will be written to the given file.
        /// Because method serilization operations and communication with the drive takes time, BackgroundWorker
        /// is used to share information with calling module. CancellationPending flag is monitored for cancel purposes.
        /// </summary>
        public void BackupParametersToCsv(IDriveParameterSource parameterSource, string filename, BackgroundWorker worker)
        {
            if (worker == null) { return; }

            ParameterFileContent softwareFileContent = null;

            try
            {
                softwareFileContent = new ParameterFileContent(parameterSource, worker);

                // Monitor RBCS write flag while pending:
                if (worker.WorkerSupportsCancellation)
                {
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                }

                // Make the actual operation of writing parameters to a file.
                this.parameterFileWriter.WriteParametersToCsvFile(softwareFileContent, filename);
            }
            finally
            {
                // Just in case:
                if (softwareFileContent != null)
                {
                    softwareFileContent.Dispose();
                }
            }
        }

        /// <summary>
        /// Parameters will be backed from drive. Xml formatted structure will be written to the given file.
        /// Because method serilization operations and communication with the drive takes time, BackgroundWorker is used
        /// to share information with calling module. CancellationPending flag is monitored for cancel purposes.
        /// </summary>
        public void BackupParametersToXml(IDriveParameterSource parameterSource, string filename,
            BackgroundWorker worker)
        {
            if (worker == null) { return; }

            ParameterFileContent softwareFileContent = null;

            try
            {
                softwareFileContent = new ParameterFileContent(parameterSource, worker);

                // Monitor RBCS write flag while pending:
                if (worker.WorkerSupportsCancellation)
                {
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                }

                if (this.parameterFileWriter.WriteParametersToXmlFile(softwareFileContent, filename) == false)
                {
                    this.logger.Warn("Write backup parameters to XML failed, no file written, name: " + filename);
                }
            }
            finally
            {
                // Just in case:
                if (softwareFileContent != null)
                {
                    softwareFileContent.Dispose();
                }
            }
        }

        /// <summary>
        /// Parameters and device backup data will be read from drive and packed into the ACX backup file.
        /// Because method serilization operations and communication with the drive takes time, BackgroundWorker
        /// is used to share information with calling module. CancellationPending flag is monitored for cancel purposes.
        /// </summary>
        public ProgressState BackupParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename,
            BackgroundWorker worker, Action<string> onStatusUpdate = null, bool showStatusMessages = true, bool isPartialBackup = false)
        {
            if (worker == null || server == null || parameterSource == null)
            {
                this.logger.Info("Backup Parameters has failed, no parameters, no instances, no data file is written.");
                return ProgressState.Failed;
            }

            this.logger.Info("Backup Parameters to file ACX has started, file: " + filename);

            // BackupOfflineParameters returns null on failure; a using block accepts a null and
            // skips the Dispose.
            using (ParameterFileContent softwareFileContent =
                this.BackupOfflineParameters(parameterSource, onStatusUpdate, worker, isPartialBackup))
            {
                // Monitor RBCS write flag while pending:
                if (worker.WorkerSupportsCancellation)
                {
                    if (worker.CancellationPending)
                    {
                        this.logger.Warn("Backup operation cancelled being background worker activity, no file is written, file: " + filename);
                        // Cancel deletes any file already at this path and resumes drive polling,
                        // so a cancel here removes a file left from an earlier backup under the
                        // same name.
                        this.Cancel(filename, softwareFileContent, server);
                        return ProgressState.Canceled;
                    }
                }

                if (softwareFileContent == null)
                {
                    this.logger.Warn("Backup operation failed, no file is written, file: " + filename);
                    this.Cancel(filename, softwareFileContent, server);
                    return ProgressState.Failed;
                }

                // Next convert parameters to android compatible xml format:
                using (MemoryStream parameterStream = this.WriteVersionChecksumResult(onStatusUpdate, worker, softwareFileContent))
                {
                    // Monitor RBCS write flag while pending:
                    if (worker.WorkerSupportsCancellation)
                    {
                        if (worker.CancellationPending)
                        {
                            this.logger.Warn("Backup operation cancelled being background worker activity, no file is written, file: " + filename);
                            this.Cancel(filename, softwareFileContent, server);
                            return ProgressState.Canceled;
                        }
                    }

                    if (parameterStream == null)
                    {
                        this.logger.Warn("Backup operation failed, no file is written, file: " + filename);
                        this.Cancel(filename, softwareFileContent, server);
                        return ProgressState.Failed;
                    }

                    ProgressState result;

                    // Make the actual operation of creating parameters to application backup binary format:
                    System.Collections.Generic.List<ZipStream> archiveFiles = this.BackupDriveBackupBinaryFormatFiles(onStatusUpdate, worker,
                        parameterStream, server, parameterSource, softwareFileContent, filename, out result, showStatusMessages);

                    try
                    {
                        // When reading failed or was cancelled, the helper has already called
                        // Cancel and resumed polling, so only the result is returned here.
                        if (result == ProgressState.Canceled || result == ProgressState.Failed)
                        {
                            this.logger.Warn(string.Format("Backup operation cancelled while reading from drive, state: {0}, file: {1}", result, filename));
                            return result;
                        }

                        if (archiveFiles == null)
                        {
                            this.logger.Warn("Backup operation failed, no file is written, file: " + filename);
                            return ProgressState.Failed;
                        }

                        // Next create one file container format to serialized parameters:
                        this.WriteReadResultToArchive(onStatusUpdate, worker, filename, archiveFiles);
                    }
                    catch (Exception err)
                    {
                        // Catch just in case to write the information to an output file; should not happen if all is well:
                        this.logger.Error(string.Format("Backup operation failed, no file is written, system error: {0}", err));
                        return ProgressState.Failed;
                    }
                    finally
                    {
                        // Runs on every exit from the try, including the early returns, so streams
                        // are closed and the backup process is cleaned even on failure.
                        this.CleanAndFinishUp(worker, softwareFileContent, archiveFiles);
                    }

                    // Done:
                    return result;
                }
            }
        }

        /// <summary>
        /// Can be called when a backup operation is pending; operation is exited via an NSD exception at multiple system levels.
        /// </summary>
        public void CancelBackup()
        {
            // Cancel only reaches a process created by an earlier or running backup. Before the
            // first backup there is nothing to cancel.
            if (this.process != null) // Protection of cancel is called one does not exist (mainly to handle cancel pending).
            {
                this.process.CancelBackupOperation();
            }
        }

        /// <summary>
        /// All items updated. Item list is updated form parameter list; both lists are always in synch.
        /// External modules can write parameter data via backup item list.
        /// </summary>
        /// <param name="paramList">Parameter list.</param>
        /// <param name="backupItems">Backup items.</param>
        /// <param name="offlineDrive">The offline drive value check for ULP LP.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.Generic.List<BackupFileItem> UpdateUffValuesFromParamValues(
            System.Collections.Generic.List<DriveParameter> paramList,
            System.Collections.Generic.List<BackupFileItem> backupItems, bool offlineDrive = false)
        {
            UffContainer uffContainer = new UffContainer();
            System.Collections.Generic.List<BackupFileItem> returnItemsList = new System.Collections.Generic.List<BackupFileItem>();
            System.Collections.Generic.List<DriveParameter> missingParams = new System.Collections.Generic.List<DriveParameter>();
            System.Collections.Generic.List<UInt16> processedItemsList = new System.Collections.Generic.List<UInt16>();
            UInt16 itemKey = 0;

            if (backupItems == null || paramList == null)
            {
                return returnItemsList;
            }

            // Update parameter values for parameter data in uff sections.
            foreach (BackupFileItem item in backupItems)
            {
                // Only group 1 items hold parameter store sections; other items are passed through
                // unchanged.
                if (item.GroupId != 1)
                {
                    returnItemsList.Add(item);
                }
                else
                {
                    List<UFFBase> uffSections;

                    try
                    {
                        uffSections =
                            uffContainer.DeSerialize(new System.IO.MemoryStream(item.Content));
                    }
                    catch (Exception)
                    {
                        // Don't update sections not parsed.
                        returnItemsList.Add(item);
                        continue;
                    }

                    UffContainer uffOutputContainer = new UffContainer();

                    // Update parameter pairs in section when relevant model section is processed
                    foreach (UFFBase uffBase in uffSections)
                    {
                        // Unknown and non-store sections are left out of the rebuilt item, so any
                        // such sections in a group-1 item are dropped from the output.
                        if (uffBase.SectionType != eUFFSectionType.eUNKNOWN)
                        {
                            UffParameterStoreSection tmp = uffBase as UffParameterStoreSection;
                            if (tmp != null)
                            {
                                bool ulp = false;
                                if (offlineDrive && item.GroupId == 1 && item.CommandId == 1)
                                {
                                    ulp = true;
                                }

                                this.UpdateParameterListFromSections(ref tmp, paramList, offlineDrive, ulp);

                                foreach (ParameterStoreData parameterData in tmp.ParameterData)
                                {
                                    // Key packs group into the high byte and index into the low
                                    // byte, e.g. group 12, index 5 gives 0x0C05 = 3077. Group or
                                    // index above 255 would collide after the UInt16 cast.
                                    itemKey = (UInt16)(parameterData.DataHeader.ParameterGroup << 8);
                                    itemKey += parameterData.DataHeader.ParameterIndex;
                                    if (!processedItemsList.Contains(itemKey))
                                    {
                                        processedItemsList.Add(itemKey);
                                    }
                                }

                                uffOutputContainer.AddUffSection(tmp);
                            }
                        }
                    }

                    // The old item is kept only when it had no sections at all. If it had sections
                    // but none were store sections, an item with an empty container replaces it.
                    if (uffSections.Count > 0)
                    {
                        // Serialize the uff container to byte array and create new backup item.
                        System.IO.MemoryStream stream = new MemoryStream();
                        uffOutputContainer.Serialize(stream);
                        byte[] fileContent = new byte[stream.Length];
                        stream.Position = 0;
                        stream.Read(fileContent, 0, (int)stream.Length);

                        // Command id and group id are cast to byte, so values above 255 would lose
                        // their high bits.
                        BackupFileItem fileItem = this.backupFileItemFactory.Create((byte)item.CommandId,
                            (byte)item.GroupId, item.FileName,
                            fileContent);

                        if (fileItem != null)
                        {
                            returnItemsList.Add(fileItem);
                        }
                    }
                    else
                    {
                        // If no sections was found or OK to keep the old.
                        returnItemsList.Add(item);
                    }
                }
            }

            // Process parameter not found in drive memory write them to one bulk store.
            itemKey = 0;
            foreach (DriveParameter parameter in paramList)
            {
                // Must use the same group << 8 + index packing as the section scan above, or every
                // parameter would be treated as missing and written twice.
                itemKey = (UInt16)(parameter.Group << 8);
                itemKey = (UInt16)(itemKey + parameter.Index);
                if (!processedItemsList.Contains(itemKey))
                {
                    missingParams.Add(parameter);
                }
            }

            // If found missing params update them to backup.
            if (missingParams.Count > 0)
            {
                // Parameters that no group-1 section holds are gathered here into fresh store
                // sections. They are appended only to the group-1, command-5 item, and are dropped
                // if no such item exists or it cannot be parsed.
                List<UffParameterStoreSection> extraDataSections =
                    new List<UffParameterStoreSection> { new UffParameterStoreSection(0, 0) };

                int currentDataSection = extraDataSections.Count - 1;
                byte unitCode = 0;
                byte displayFormat = 0;
                byte groupId = 0;
                byte paramIndex = 0;

                foreach (DriveParameter parameter in missingParams)
                {
                    // A value that cannot be converted stops the whole loop, so every later
                    // missing parameter is also left out, not just this one.
                    UInt32? value = ParameterToUffValueConverter.ConvertToUFFValue(parameter, out ValueDataType type);
                    if (!value.HasValue)
                    {
                        this.logger.Error("Couldn't convert value to Uff.");
                        break;
                    }

                    try
                    {
                        // Casts to byte keep only the low 8 bits; group 300 would be stored as 44.
                        groupId = (byte)parameter.Group;
                        paramIndex = (byte)parameter.Index;
                        unitCode = (byte)parameter.UnitId;
                        displayFormat = (byte)ACSX80DisplayFormat.GetACSX80DisplayFormat(parameter);
                    }
                    catch (Exception err)
                    {
                        this.logger.Error("Couldn't convert value to Uff, error: " + err.Message);
                        break;
                    }

                    // Add data and add new section if failed.
                    if (extraDataSections[currentDataSection].AddData(paramIndex, groupId,
                        type, 0, value.Value, unitCode, displayFormat) == eUffSecRetVal.SectionFull)
                    {
                        extraDataSections.Add(new UffParameterStoreSection(0, 0));
                        currentDataSection = extraDataSections.Count - 1;
                        extraDataSections[currentDataSection].AddData(paramIndex, groupId,
                            type, 0, value.Value, unitCode, displayFormat);
                    }
                }

                List<UFFBase> appUffStoreSections = null;

                // Deserialize App UFF store section if exists and add parameter store sections to container and serialize it back to backup item.
                int i;
                // The loop index i is kept after the loop so the rebuilt item replaces the
                // command-5 item in place and keeps the item order.
                for (i = 0; i < returnItemsList.Count; i++)
                {
                    if (returnItemsList[i].GroupId == 1 && returnItemsList[i].CommandId == 5)
                    {
                        try
                        {
                            appUffStoreSections = uffContainer.DeSerialize(new MemoryStream(returnItemsList[i].Content));
                        }
                        catch
                        {
                            appUffStoreSections = null;
                        }

                        break;
                    }
                }

                if (appUffStoreSections != null)
                {
                    UffContainer container = new UffContainer();
                    foreach (UFFBase appSection in appUffStoreSections)
                    {
                        container.AddUffSection(appSection);
                    }

                    foreach (UffParameterStoreSection paramSection in extraDataSections)
                    {
                        container.AddUffSection(paramSection);
                    }

                    MemoryStream stream = new MemoryStream();
                    container.Serialize(stream);
                    byte[] fileContent = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(fileContent, 0, (int)stream.Length);

                    BackupFileItem fileItem =
                        this.backupFileItemFactory.Create((byte)returnItemsList[i].CommandId, (byte)returnItemsList[i].GroupId,
                        returnItemsList[i].FileName, fileContent);

                    if (fileItem != null)
                    {
                        // Remove then insert at the same index keeps the list order the encoder
                        // receives.
                        returnItemsList.RemoveAt(i);
                        returnItemsList.Insert(i, fileItem);
                    }
                }
            }

            return returnItemsList;
        }

        /// <summary>
        /// Deletes the partly written ACX, releases parameter content and resumes polling. Every
        /// path that stops polling must reach this or the final ResumePollingItems.
        /// </summary>
        private void Cancel(string zipFileName, ParameterFileContent parameterFileContent, IServer server)
        {
            this.logger.Info("Backup operation cancelled, file: " + zipFileName);

            // Delete the ACX ZIP:
            if (this.fileSystem.File.Exists(zipFileName))
            {
                this.fileSystem.File.Delete(zipFileName);
            }

            if (parameterFileContent != null)
            {
                parameterFileContent.Clean();
            }

            // Start polling from drive:
            server.ResumePollingItems();
        }

        private void CleanAndFinishUp(BackgroundWorker worker, ParameterFileContent softwareFileContent,
            System.Collections.Generic.List<ZipStream> archiveFiles)
        {
            if (softwareFileContent != null)
            {
                // Clean just in case (may be null):
                softwareFileContent.Clean();
            }

            // Clear backup process when done:
            if (this.process != null)
            {
                this.process.Clean();
            }

            // Close streams:
            if (archiveFiles != null)
            {
                foreach (ZipStream stream in archiveFiles)
                {
                    stream.Close();
                }

                archiveFiles.Clear();
            }

            // Progress stays at 99 here; reaching 100 is left to the worker's completion.
            this.WorkerUpdateProgress(worker, 99);
        }

        private System.Collections.Generic.List<ZipStream> BackupDriveBackupBinaryFormatFiles(
            Action<string> onStatusUpdate, BackgroundWorker worker,
            MemoryStream backupOfflineParameters, IServer server,
            IDriveParameterSource parameterSource,
            ParameterFileContent softwareFileContent, string filename, out ProgressState state, bool showMessages = true)
        {
            state = ProgressState.Failed;

            System.Collections.Generic.List<ZipStream> archiveFiles = new System.Collections.Generic.List<ZipStream>();

            // Update progress status by calling action delegate if set.
            this.CallLocalizedUpdateStatus(onStatusUpdate, "ACTION_READINGFROMDRIVE_MESSAGE");

            this.WorkerUpdateProgress(worker, 40);

            // Add the writable converted output stream to underlying archive add binary run time format application:
            this.logger.Info("Stream Parameters to ZIP format container and resolve drive backup binary file");
            const string RUNTIME = "App.bin";
            // The parameter stream goes into the archive as App.bin. It is closed along with the
            // other archive streams in CleanAndFinishUp.
            archiveFiles.Add(new ZipStream()
            {
                FileName = RUNTIME,
                Stream = backupOfflineParameters
            });

            // Construct backup controller, call it as a process instance:
            this.process = new BackupRestore(server, this.backupFileItemFactory, this.logger, this.localization, this.settings.BackupTimeout, this.bluetoothConnection);

            // The drive's address supplies channel and node for both the backup run and the later
            // device info lookup.
            OpcAddress adr = new OpcAddress(parameterSource.DriveProperties.Address);

            string error = string.Empty;

            // Read all information from the drive and construct FilePair, serialize it to the file:
            server.StopPollingItems();

            bool backupSucceeded = false;
            byte retryCount = 3;

            // Up to 3 attempts. A DriveNotAvailableException ends the loop at once without
            // retrying, and a cancellation seen after a failed attempt also stops it.
            for (int i = 0; i < retryCount; i++)
            {
                try
                {
                    backupSucceeded = this.process.RunBackup(adr.Channel, adr.Node, BackupServiceSet.Set3, true, out error, worker);
                }
                catch (Core.Lib.BaseClass.DriveNotAvailableException ex)
                {
                    // Set cancel state ACX ZIP container is deleted:
                    state = ProgressState.Failed;
                    this.Cancel(filename, softwareFileContent, server);

                    // Update messages:
                    this.logger.Error("Backup operation cancelled during preparation on to the drive, no file is written, exception: " + ex.Message);
                    this.CallLocalizedUpdateStatus(onStatusUpdate, "ACTION_BACKUP_CANCELLED");

                    if (showMessages)
                    {
                        // The dialog is shown through the dispatcher because this runs on the
                        // worker thread.
                        this.dispatcherProxy.Invoke(() => this.ShowErrorMessage(error));
                    }

                    // Done:
                    return null;
                }

                // Backup was successful:
                if (backupSucceeded)
                {
                    this.logger.Info("Backup operation successful, wrote files files to a container."
                        + ((i > 0) ? string.Format(" Operation executes (re-trys) count: {0}", i + 1) : string.Empty));
                    break;
                }
                else
                {
                    // Backup failed:
                    if (worker.WorkerSupportsCancellation && worker.CancellationPending)
                    {
                        this.logger.Warn("Backup operation cancelled in the drive, no file is written. Some task failed.");

                        // Set cancel state and stop as operation is cancelled:
                        this.Cancel(filename, softwareFileContent, server);
                        state = ProgressState.Canceled;

                        // Done:
                        return null;
                    }
                }

                // Indicate that backup manager is back to process one; no messages, actual fails are
                // written to the log file:
                this.logger.Warn("Backup operation failed in drive, no file is written. Some task failed."
                    + ((i + 1) < retryCount ? string.Format( " Restart operation had executed # {0} times of attempts.", i + 1 ) : string.Format( " No more trys. Restart operation has executed # {0} times of attempts.", i + 1 )));
            }

            if (backupSucceeded)
            {
                state = ProgressState.Succeeded;
                this.logger.Info("Backup operation was successful, all device files we read from the drive to a stream.");

                // Add information for user: backup container is under file construction, file is not ready yet
                // for user, may backup was successful and other extra files are beging added and completing
                // file backup container:
                this.CallLocalizedUpdateStatus(onStatusUpdate, "WRITING_PARAMETERS_INTO_STREAM_FILE");
                this.WorkerUpdateProgress(worker, 60);

                // Combine all device parameter files:
                this.logger.Info("Writing device internal backup binary format files to write as one file");
                // Read items are encoded with format id 1, the same id used when rewriting offline
                // archives.
                MemoryStream stream = new MemoryStream(this.backupDataConverter.Encode(1, this.process.ItemList));

                IDeviceDrive drive = server.GetDrive(adr.Channel, adr.Node);

                // Compose file name:
                var driveInfo = drive.GetDeviceInfo(DevInfoCode.PRD_LOADING_PACKAGE);
                string kitVersion = string.Format("{0}", driveInfo.Value);
                driveInfo = drive.GetDeviceInfo(DevInfoCode.SERIAL);
                string driveSerialNbr = driveInfo.ValueString;
                driveInfo = drive.GetDeviceInfo(DevInfoCode.APPL_PROG_NAME);
                // Only the text before the first space of the macro name is used. The entry name
                // is, for example, "5_ABC123_Factory.bin".
                string driveMacro = driveInfo.ValueString.Split(' ')[0];
                string drivePrefix = kitVersion + "_" + driveSerialNbr + "_" + driveMacro + ".bin";

                archiveFiles.Add(new ZipStream()
                {
                    FileName = drivePrefix,
                    Stream = stream
                });

                // Write Offline Drive Info from properties XML
                this.logger.Info("Add Offline Drive Info.");
                try
                {
                    // Failing here only logs; the backup still completes without
                    // OfflineDriveInfo.xml.
                    var offlineDrive = new OfflineDriveInfo
                    {
                        Family = drive.Properties.ProductFamily,
                        Software = drive.Properties.SystemSoftwareVersion,
                        Variant = drive.Properties.LoadingPackageVersion
                    };

                    var offlineDriveInfoStream = Lib.Utils.ClassSerializer.SerializeToMS(offlineDrive);

                    archiveFiles.Add(new ZipStream()
                    {
                        FileName = "OfflineDriveInfo.xml",
                        Stream = offlineDriveInfoStream
                    });
                }
                catch (Exception ex)
                {
                    this.logger.Error("Writing Offline Drive Info failed. " + ex.Message);
                }

                this.logger.Info("Backup operation started to write file ACX from downloaded drive data.");
            }
            else
            {
                // Backup is created as the backup parameter file ACX:
                state = ProgressState.Failed;
                this.logger.Error("**** COMPLETE BACKUP OPEARTION FAILED, ZERO FILES ****");
                this.CallLocalizedUpdateStatus(onStatusUpdate, "ACTION_BACKUP_CANCELLED");

                if (showMessages)
                {
                    this.dispatcherProxy.Invoke(() => this.ShowErrorMessage(error));
                }
            }
            // Reached after success or after all retries fail; the early returns above resume
            // polling through Cancel instead.
            server.ResumePollingItems();

            return archiveFiles;
        }

        private void WriteReadResultToArchive(Action<string> onStatusUpdate, BackgroundWorker worker, string filename,
            List<ZipStream> archiveFiles)
        {
            this.CallLocalizedUpdateStatus(onStatusUpdate, "STATUS_FILE_CREATION_MESSAGE");
            this.WorkerUpdateProgress(worker, 80);

            // Again zip data into file; if it fails we may run for too much memory:
            var compressor = unityContainer.Resolve<ICompressor>();
            this.logger.Info("Store parameter stream (ACX file) to a file");
            try
            {
                // Compress failures are logged only; the caller still returns the Succeeded state
                // it already has.
                if (compressor.Compress(filename, archiveFiles))
                {
                    this.logger.Info("Backup ACX file write finalized, file name is: " + filename + ".");
                }
                else
                {
                    this.logger.Warn("Backup Parameters to ACX has to failed, file: " + filename + ".");
                }
            }
            catch (Exception ex)
            {
                // Catch just in case to write the information to an output file; should not happen if all is well:
                this.logger.Warn(string.Format("Backup Parameters to ACX has failed, file: {0}, exception, type: {1} message: {2}", filename, ex.GetType(), ex.Message));
            }
        }

        private ParameterFileContent BackupOfflineParameters(IDriveParameterSource parameterSource,
            Action<string> onStatusUpdate, BackgroundWorker worker,
            bool isPartialBackup = false)
        {
            this.CallLocalizedUpdateStatus(onStatusUpdate, "STATUS_PERPARING_DRIVE_DATA_MESSAGE");
            this.WorkerUpdateProgress(worker, 5, "ACTION_READINGFROMDRIVE_MESSAGE");

            // This may take quite some time, be updating progress bar during this operation,
            // it is better than having empty / time <> action correlation:
            this.logger.Info("Create Parameter file content from device for backup or update CSAD");
            try
            {
                // Building the content reads every parameter and can take long; any exception
                // becomes null, which the caller treats as failure.
                ParameterFileContent result = new ParameterFileContent(parameterSource, worker, isPartialBackup);

                this.logger.Info("Construct all parameter file content finished");
                return result;
            }
            catch (Exception ex)
            {
                this.logger.Error(string.Format("Serialization data to backup file ACX failed, exception: {0}", ex));
                return null;
            }
        }

        private MemoryStream WriteVersionChecksumResult(Action<string> onStatusUpdate, BackgroundWorker worker,
            ParameterFileContent softwareFileContent)
        {
            this.CallLocalizedUpdateStatus(onStatusUpdate, "ACTION_SERIALISE_TO_CSV_MESSAGE");
            this.WorkerUpdateProgress(worker, 20);

            this.logger.Info("Convert parameter file content from FP parameters to normalized and then to a file stream");
            MemoryStream stream = new MemoryStream();

            // A false result gives null so the caller can fail before anything is read from the
            // drive.
            if (this.parameterFileWriter.WriteParametersToStream(softwareFileContent, stream))
            {
                this.logger.Info("File content forwarded to a memory stream");
            }
            else
            {
                this.logger.Warn("Serialization failed, no backup file objects and no backup file");
                return null;
            }

            return stream;
        }

        private void CallLocalizedUpdateStatus(Action<string> action, string actionText)
        {
            // Update progress status by calling action delegate if set.
            if (action != null)
            {
                // BeginInvoke queues the update on the UI thread without waiting, so status text
                // can arrive after the work has moved on.
                this.dispatcherProxy.BeginInvoke(action, actionText);
            }
        }

        private void WorkerUpdateProgress(BackgroundWorker worker, int progress, string actionText = null)
        {
            string localized;

            if (worker != null)
            {
                if (worker.WorkerReportsProgress)
                {
                    // With no action text the translation result decides whether text is reported.
                    // An empty translation reports the percentage alone.
                    localized = (string)this.localization.GetTranslation(actionText);

                    if (string.IsNullOrEmpty(localized))
                    {
                        worker.ReportProgress(progress);
                    }
                    else
                    {
                        worker.ReportProgress(progress, localized);
                    }
                }
            }
        }

        private void ShowErrorMessage(string error)
        {
            double tempWidth = 0;
            double tempHeight = 0;

            // The dialog is sized from the error text's drawn size.
            Core.Lib.Extensions.ExtensionMethods.GetStringDrawingSize(error, out tempWidth, out tempHeight);
            var generatorErrorDialog = new TorvimexMessageBox();
            generatorErrorDialog.DialogTitle = this.localization.GetTranslation("ACTION_BACKUP");
            generatorErrorDialog.DialogOkButtonText = this.localization.GetTranslation("CM_OK");
            generatorErrorDialog.MessageText = this.localization.GetTranslation("SHOW_BACKUP_ERROR") + Environment.NewLine + error;
            generatorErrorDialog.ShowButtons = DialogEnums.ButtonShowType.Ok;
            generatorErrorDialog.DialogWidth = (int)tempWidth;
            generatorErrorDialog.DialogHeight = (int)tempHeight;
            generatorErrorDialog.DialogCanResizeWithGrip = true;
            generatorErrorDialog.ShowDialog();
        }

        /// <summary>
        /// Writes parameter values into the given parameter store section.
        /// </summary>
        /// <param name="sections">The parameter store section.</param>
        /// <param name="parameterList">The parameter list.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateParameterListFromSections(ref UffParameterStoreSection sections,
            System.Collections.Generic.List<Core.Lib.BaseClass.DriveParameter> parameterList, bool offlineDrive = false, bool ulp = false)
        {
            foreach (ParameterStoreData data in sections.ParameterData)
            {
                int index = data.DataHeader.ParameterIndex;
                int group = data.DataHeader.ParameterGroup;

                if (offlineDrive)
                {
                    // 228.14 takes the value of 99.10 and 228.15 takes 99.12; other group 228
                    // entries are left as read. The general loop below can still overwrite these
                    // if the list holds a 228 parameter with the same index.
                    if (ulp && group == 228)
                    {
                        Core.Lib.BaseClass.DriveParameter ulpDriveParam = null;

                        // ULP LP Values 228.14 and 228.15
                        if (index == 14)
                        {
                            ulpDriveParam = parameterList.FirstOrDefault(o => o.Group == 99 && o.Index == 10);
                        }
                        else if (index == 15)
                        {
                            ulpDriveParam = parameterList.FirstOrDefault(o => o.Group == 99 && o.Index == 12);
                        }

                        int display = data.DisplayFormat;
                        if (ulpDriveParam != null)
                        {
                            byte[] temp;
                            switch (data.DataHeader.DataType)
                            {
                                case ValueDataType.E_EXT_I32:
                                    if (display > 0)
                                    {
                                        // Decimal values are scaled to fixed point, e.g. 12.5 with
                                        // 2 display decimals becomes 1250. Only the low 4 bytes of
                                        // the Int64 are kept, so a negative value keeps its two's
                                        // complement bit pattern.
                                        temp = BitConverter.GetBytes(
                                            Convert.ToInt64(Convert.ToDouble(ulpDriveParam.Value) *
                                                Math.Pow(10, display)));
                                        data.Data = BitConverter.ToUInt32(temp, 0);
                                    }
                                    else
                                    {
                                        temp = BitConverter.GetBytes(Convert.ToInt64(ulpDriveParam.Value));
                                        data.Data = BitConverter.ToUInt32(temp, 0);
                                    }

                                    break;
                                case ValueDataType.E_EXT_FLOAT:
                                    // The word holds the value's single-precision float bits.
                                    temp = BitConverter.GetBytes(Convert.ToSingle(ulpDriveParam.Value));
                                    data.Data = BitConverter.ToUInt32(temp, 0);
                                    break;
                                case ValueDataType.U32:
                                    if (display > 0)
                                    {
                                        double value = Convert.ToDouble(ulpDriveParam.Value) * Math.Pow(10, display);

                                        try
                                        {
                                            // A value above UInt32.MaxValue throws here; the
                                            // fallback converts to UInt64 and keeps only the low
                                            // 32 bits, so the stored value wraps. A negative value
                                            // still throws and is not caught.
                                            temp = BitConverter.GetBytes(Convert.ToUInt32(value));
                                        }
                                        catch (Exception ex)
                                        {
                                            this.logger.Error("File may be of wrong type:" + ex.Message);
                                            temp = BitConverter.GetBytes(Convert.ToUInt64(value));
                                        }

                                        data.Data = BitConverter.ToUInt32(temp, 0);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // If conversion fails the entry keeps the value read
                                            // from the file.
                                            temp = BitConverter.GetBytes(Convert.ToUInt32(ulpDriveParam.Value));
                                            data.Data = BitConverter.ToUInt32(temp, 0);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.logger.Error("File may be of wrong type:" + ex.Message);
                                        }
                                    }

                                    break;
                            }
                        }
                    }
                }

                foreach (Core.Lib.BaseClass.DriveParameter parameter in parameterList)
                {
                    // The first matching parameter is written and the inner loop ends at the break
                    // below. Skipped matches use continue, so a later duplicate with the same
                    // group and index may still be written.
                    if (index == parameter.Index && group == parameter.Group)
                    {
                        // Skip source, locked, signals (depending on the source branch).
                        if (offlineDrive)
                        {
                            if (parameter.IsSignal)
                            {
                                continue;
                            }
                            else if (parameter.IsLocked)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (parameter.IsSignal || parameter.IsLocked || parameter.IsSource)
                            {
                                continue;
                            }
                        }

                        // These parameters are written only while they hold their default value.
                        // The check compares object references, so boxed values equal in value can
                        // still count as different.
                        if (parameter.WriteOnlyToDefaultValue)
                        {
                            if (parameter.Value != parameter.DefaultValue)
                            {
                                continue;
                            }
                        }

                        // Group 200 is never written, and a matching group 200 parameter does not
                        // stop the search, so every list entry is scanned for it.
                        if (parameter.Group != 200)
                        {
                            switch (data.DataHeader.DataType)
                            {
                                case ValueDataType.E_EXT_I32:
                                    {
                                        if (parameter.DisplayDecimals > 0)
                                        {
                                            // Same fixed-point scaling as above, e.g. -1.25 with 2
                                            // decimals becomes -125, stored as 0xFFFFFF83.
                                            byte[] temp = BitConverter.GetBytes(
                                                Convert.ToInt64(Convert.ToDouble(parameter.Value) *
                                                    Math.Pow(10, parameter.DisplayDecimals)));
                                            data.Data = BitConverter.ToUInt32(temp, 0);
                                        }
                                        else
                                        {
                                            byte[] temp = BitConverter.GetBytes(Convert.ToInt64(parameter.Value));
                                            data.Data = BitConverter.ToUInt32(temp, 0);
                                        }
                                    }

                                    break;
                                case ValueDataType.E_EXT_FLOAT:
                                    {
                                        byte[] temp = BitConverter.GetBytes(Convert.ToSingle(parameter.Value));
                                        data.Data = BitConverter.ToUInt32(temp, 0);
                                    }

                                    break;
                                case ValueDataType.U32:
                                    if (parameter.DisplayDecimals > 0)
                                    {
                                        double value = Convert.ToDouble(parameter.Value) *
                                            Math.Pow(10, parameter.DisplayDecimals);
                                        byte[] temp;

                                        try
                                        {
                                            temp = BitConverter.GetBytes(Convert.ToUInt32(value));
                                        }
                                        catch (Exception ex)
                                        {
                                            this.logger.Error("File may be of wrong type:" + ex.Message);
                                            temp = BitConverter.GetBytes(Convert.ToUInt64(value));
                                        }

                                        data.Data = BitConverter.ToUInt32(temp, 0);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            byte[] temp = BitConverter.GetBytes(Convert.ToUInt32(parameter.Value));
                                            data.Data = BitConverter.ToUInt32(temp, 0);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.logger.Error("File may be of wrong type:" + ex.Message);
                                        }
                                    }

                                    break;
                                default:
                                    // An unsupported data type shows a modal box for each such
                                    // parameter. This runs on the calling thread.
                                    System.Windows.MessageBox.Show(
                                        this.localization.GetTranslation("STATUS_DATATABLE_ACSX_NOTSUPPORTED_MESSAGE") +
                                        ": " + parameter.Group.ToString() + "." +
                                        parameter.Index.ToString() + " Data type:" +
                                        data.DataHeader.DataType.ToString(), this.localization.GetTranslation("ERROR"),
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                    break;
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Store parameter list to OOBE Uff sections.
        /// </summary>
        /// <param name="filename">The .ACX/ZIP file name.</param>
        /// <param name="paramlist">Parameter list.</param>
        /// <param name="archiveFiles">Parameter set file zip container.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StoreOfflineParametersToArchive(string filename,
            System.Collections.Generic.List<DriveParameter> paramlist, List<ZipStream> archiveFiles)
        {
            // Only the first archive entry with a .bin extension is read. If there is none, the
            // next line throws on null.
            UffContainer uffContainer = new UffContainer();

            // Find runtime file from the archive; it is assumed all files in the archive do exist:
            ZipStream runtimeFileStream = archiveFiles.FirstOrDefault(o => Core.Common.ParameterReader.GetFileExtension(o?.FileName) == ".bin");

            // Position to the first byte:
            runtimeFileStream.Stream.Position = 0;

            // Read the files:
            System.Collections.Generic.List<BackupFileItem> archiveBackupItems
                            = this.fileItemsReader.ReadFromBinaryStream(runtimeFileStream.Stream);

            System.Collections.Generic.List<BackupFileItem> backupItems = new System.Collections.Generic.List<BackupFileItem>();

            // Update parameter values for parameter data in uff sections.
            foreach (BackupFileItem item in archiveBackupItems)
            {
                if (item.GroupId != 1)
                {
                    backupItems.Add(item);
                }
                else
                {
                    List<UFFBase> uffSections;

                    try
                    {
                        uffSections =
                            uffContainer.DeSerialize(new System.IO.MemoryStream(item.Content));
                    }
                    catch (Exception)
                    {
                        // Don't update sections not parsed.
                        backupItems.Add(item);
                        continue;
                    }

                    UffContainer uffOutputContainer = new UffContainer();

                    // Update parameter pairs in section when relevant model section is processed
                    foreach (UFFBase uffBase in uffSections)
                    {
                        if (uffBase.SectionType != eUFFSectionType.eUNKNOWN)
                        {
                            UffParameterStoreSection tmp = uffBase as UffParameterStoreSection;
                            if (tmp != null)
                            {
                                this.UpdateParameterListFromSections(ref tmp, paramlist);
                                uffOutputContainer.AddUffSection(tmp);
                            }
                        }
                    }

                    if (uffSections.Count > 0)
                    {
                        // Serialize the uff container to byte array and create new backup item.
                        System.IO.MemoryStream stream = new MemoryStream();
                        uffOutputContainer.Serialize(stream);
                        byte[] fileContent = new byte[stream.Length];
                        stream.Position = 0;
                        stream.Read(fileContent, 0, (int)stream.Length);

                        BackupFileItem fileItem = this.backupFileItemFactory.Create((byte)item.CommandId, (byte)item.GroupId,
                            item.FileName, fileContent);

                        if (fileItem != null)
                        {
                            backupItems.Add(fileItem);
                        }
                    }
                    else
                    {
                        // If no sections was found or OK to keep the old.
                        backupItems.Add(item);
                    }
                }
            }

            // Create new archives stream.
            System.Collections.Generic.List<ZipStream> archiveFiles2 = new System.Collections.Generic.List<ZipStream>();

            // Every .bin entry is replaced by the same re-encoded items, not only the one read
            // above. Other entries are kept as they were.
            foreach (ZipStream item in archiveFiles)
            {
                if (Core.Common.ParameterReader.GetFileExtension(item.FileName) != ".bin")
                {
                    archiveFiles2.Add(item);
                }
                else
                {
                    MemoryStream stream = new MemoryStream(this.backupDataConverter.Encode(1, backupItems));
                    archiveFiles2.Add(new ZipStream()
                    {
                        FileName = item.FileName,
                        Stream = stream
                    });
                }
            }

            // The copy's container entry is replaced with the updated list, which the caller then
            // reads back and compresses.
            this.parameterFileContainer.AddOrReplace(filename, archiveFiles2);
        }
    }
}
