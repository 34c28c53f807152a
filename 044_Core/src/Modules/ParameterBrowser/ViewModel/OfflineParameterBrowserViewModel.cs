/*
 * Shows a drive's parameters in the parameter browser when the drive comes from a file rather than
 * a live connection, and adds macro handling on top of the shared browser base. A drive source is
 * attached through LoadOfflineDrive or InitDrive. The DriveParameterSource setter also caches the
 * source as OfflineDriveParameterSourceX80, which the macro methods, the save path and the
 * dynamic-parameter handlers all read. ParseMacroUFF builds parameter sets from a macro stream,
 * UpdateValues refreshes values from a backup stream, and SaveOfflineDrive packs groups,
 * parameters, macro data and an encoded backup into a zip archive. Copy-to-drive first saves the
 * offline state back to the opened file and then restores that file to the selected channel and
 * node.
 */
using Core.Backup;
using Core.Common;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OfflineModules;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.Views;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BackupFileItem = Core.Backup.BackupFileItem;
using Compressor = Core.Lib.Files.Zip.Compressor;
using ZipStream = Core.Lib.Files.Zip.ZipStream;


namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Adds offline-specific behaviour to the shared browser base: macro commands, saving to a
    /// file, restoring to a connected drive, and handling macro-driven dynamic rows.
    /// </summary>
    public class OfflineParameterBrowserViewModel : BaseParameterBrowserViewModel, IPrintable, IPrintableContentSelection, IOfflineDriveSource
    { 
        /// <summary>
        /// Resolved once in the constructor; SaveOfflineDrive uses it to encode the updated backup
        /// items into the bytes of the .uff entry.
        /// </summary>
        private IBackupDataConverter backupDataConverter;

        /// <summary>
        /// Kept so that the copy-to-drive handler can resolve a RestoreBackup instance when it is
        /// needed.
        /// </summary>
        private IUnityContainer container = null;

        /// <summary>
        /// Path of the file this offline drive was opened from. InitDrive passes it to the user-set
        /// view model, and the copy-to-drive handler both writes to it and restores from it.
        /// </summary>
        private string openedFileRef;

        /// <summary>
        /// The same user-set view model that the constructor hands to the base; InitDrive gives it
        /// each new parameter source together with OpenedFileRef.
        /// </summary>
        private IOfflineUserSetViewModel _UserSetVM;

        /// <summary>
        /// Passes every dependency on to the base. The IBackupDataConverter is resolved here, so it
        /// must already be registered in the container when this view model is built.
        /// </summary>
        public OfflineParameterBrowserViewModel(Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, Core.Lib.Interface.IServer server, Core.Lib.Files.IFileNameGenerator fileNameGenerator, Core.Lib.Interface.ICustomLogger logger, Core.Lib.Interface.ILocalizationProvider localizationProvider, Core.Lib.Interface.IDriveAccessibilityService driveAccessibilityService, System.IO.Abstractions.IFileSystem fileSystem, Core.Interfaces.IPumpMessage pumpMessage, Core.Lib.Interface.IRepository repository, Core.Lib.Interface.IWindowManager windowManager, Core.Lib.UserControls.MessageWindowServices.IMessageWindowService messageWindowService, Core.Lib.App.IAppSettingsProvider appSettingsProvider, Core.Lib.Threading.IDispatcherProxy dispatcherProxy, Unity.IUnityContainer unityContainer, Core.Utils.Interfaces.IActionWithProgressProvider actionWithProgressProvider, Core.Modules.ParameterBrowser.GroupsAndParameters.IGroupsAndParametersHandlerFactory groupsAndParametersHandlerFactory, Core.Lib.UsageAnalytics.IUsageAnalyticsCollector usageAnalyticsCollector, Core.Bluetooth.IBluetoothConnection bluetoothConnection, Core.Modules.ParameterBrowser.UserSets.IOfflineUserSetViewModel offlineUserSetViewModel)
            : base(view, eventAggregator, server, fileNameGenerator, logger, localizationProvider, driveAccessibilityService, fileSystem, pumpMessage, repository, windowManager, messageWindowService, appSettingsProvider, dispatcherProxy, offlineUserSetViewModel, unityContainer, actionWithProgressProvider, groupsAndParametersHandlerFactory, usageAnalyticsCollector, bluetoothConnection)
        {
            container = unityContainer;
            backupDataConverter = unityContainer.Resolve<IBackupDataConverter>();
            _UserSetVM = offlineUserSetViewModel;
        }

        /// <summary>
        /// Backing field for IsViewInvisible; its value is written into SerializedState.
        /// </summary>
        private bool viewIsInvisible = false;

        public override IDriveParameterSource DriveParameterSource
        {
            get
            {
                return base.DriveParameterSource;
            }
            set
            {
                // The base setter runs first and OriginalSource is then cast. If it is not an
                // OfflineDriveParameterSourceX80, the cached property becomes null, and the macro
                // paths check for that null.
                base.DriveParameterSource = value;
                // react on not null after successful reading of the offline drive
                OfflineDriveParameterSourceX80 = OriginalSource as OfflineDriveParameterSourceX80;
            }
        }

        /// <summary>
        /// Holds no state of its own; it reads and writes the view's flag directly.
        /// </summary>
        public bool IsDownloadToDriveButtonVisible
        {
            get { return ParameterBrowserView.IsDownloadToDriveButtonVisible; }

            set { ParameterBrowserView.IsDownloadToDriveButtonVisible = value; }
        }

        public bool IsViewInvisible
        {
            get { return viewIsInvisible; }
            set { viewIsInvisible = value; }
        }

        /// <summary>
        /// Returns the same object as DriveParameterSource; the cast is to its own declared type,
        /// so it only exposes that object under another name.
        /// </summary>
        public IDriveParameterSource OfflineDriveParameterSource
        {
            get { return DriveParameterSource as IDriveParameterSource; }
        }

        public string OpenedFileRef
        {
            get { return openedFileRef; }
            set { openedFileRef = value; }
        }

        /// <summary>
        /// Builds a snapshot with DataSourceType 1, the drive name as identifier, the visible
        /// columns and the invisibility flag, then serializes it. DriveParameterSource and its
        /// DriveProperties must be non-null when this is read.
        /// </summary>
        public string SerializedState
        {
            get
            {
                ParameterBrowserState state = new ParameterBrowserState();
                state.DataSourceType = 1;
                state.Identifier = DriveParameterSource.DriveProperties.Name;
                state.VisibleColumns = ParameterBrowserView.VisibleColumns;
                state.IsViewInvisible = IsViewInvisible;
                return ClassSerializer.Serialize(state);
            }            
        }

        /// <summary>
        /// Returns null unless both the general source and the offline source are present, so every
        /// caller checks for null. Each call creates a new handler; nothing is cached.
        /// </summary>
        private BrowserMacroDynamicParametersHandler getMacroParametersHandler()
        {
            if (DriveParameterSource == null || OfflineDriveParameterSourceX80 == null)
            {
                return null;
            }
            else
            {
                return new BrowserMacroDynamicParametersHandler(DriveParameterSource, OfflineDriveParameterSourceX80);
            }
        }

        /// <summary>
        /// The base is initialized first so that ParameterBrowserView exists before the macro
        /// commands are attached to it. Each command pairs its action with a can-execute predicate.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();            

            SaveOfflineZipFile = true;

            DelegateCommand addMacroCommand = new DelegateCommand(() => AddMacro(), CanAddMacro);
            addMacroCommand.IsActive = true;
            ParameterBrowserView.AddNewMacroCommand = addMacroCommand;

            DelegateCommand deleteMacroCommand = new DelegateCommand(() => DeleteMacro(), CanDeleteMacro);
            deleteMacroCommand.IsActive = true;
            ParameterBrowserView.DeleteMacroCommand = deleteMacroCommand;
        }

        public override bool IsResetToDefaultEnabled()
        {
            // Reset stays enabled unless the drive reports that its parameter system is locked. A
            // missing DriveInstance gives null, which ?? turns into false, so the method returns
            // true.
            return !(DriveInstance?.IsParameterSystemLocked ?? false);
        }

        /// <summary>
        /// Calls OfflineDriveParameterSourceX80 directly, so an offline source must already be
        /// attached.
        /// </summary>
        public bool IsMacroListEmpty()
        {
            return OfflineDriveParameterSourceX80.IsMacroListEmpty();
        }

        /// <summary>
        /// Returns this when loading succeeds, so a caller can use the result directly. A null
        /// source returns null, and so does any exception, which is logged.
        /// </summary>
        internal OfflineParameterBrowserViewModel LoadOfflineDrive(IDriveParameterSource parSrc)
        {
            if (parSrc == null)
            {
                return null;
            }

            try
            {
                AttachDriveParameterSource(parSrc);

                SetUpGroups();

                // inform the ParameterFilterSubscriber that now filtering will be possible
                ParameterBrowserViewFilterStatusChanged(this, new ParameterFilterEventArgs() { IsFiltering = false, SearchWord = string.Empty });

                // SetView and InitializeEvents dereference OfflineDriveParameterSourceX80. If it
                // is still null at this point, the exception is caught below and the method
                // returns null.
                OfflineDriveParameterSourceX80.SetView(ParameterBrowserView);

                OfflineDriveParameterSourceX80.InitializeEvents();

                return this;
            }
            catch (Exception ex)
            {

                Logger.Error("LoadOfflineDrive: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Only works when OriginalSource is an OfflineDriveParameterSourceX80; otherwise it
        /// returns false straight away and leaves the stream open.
        /// </summary>
        internal bool ParseMacroUFF(MemoryStream macroUFF, byte[] langFile)
        {

            // The same offline source is passed to the parser as both of its arguments.
            OfflineDriveParameterSourceX80 oDrive = OriginalSource as OfflineDriveParameterSourceX80;

            if (oDrive == null)
            {
                return false;
            }

            bool parsingStatus = false;
            // The callback lets the parser toggle IsInitializingMacro. While that flag is true,
            // ParameterSourceConnectionChangedEventHandler ignores connection events.
            try
            {
                // parse macro ufd into parameter sets                             
                parsingStatus = new MacroUFFParser(oDrive, oDrive).ParseMacroUFF(macroUFF, langFile, (val) => { IsInitializingMacro = val; });
            }
            catch (Exception ex)
            {
                Logger.Error("ParseMacroUFF: " + ex.Message);
                return false;
            }
            finally
            {
                // The stream is closed whether parsing succeeds or throws, so callers must not
                // reuse it after this call.
                if (macroUFF != null)
                {
                    macroUFF.Close();
                }
            } 

            // set up the available user groups
            SetUpGroupsInitial();

            return parsingStatus;
        }

        /// <summary>
        /// Writes the offline drive to a zip archive at filepath. The archive holds ParSeqPanel.xml
        /// (the serialized group and parameter content), optionally modifyList.json, and a .uff
        /// entry with the encoded backup. An empty path or a missing drive or backup list stops
        /// early.
        /// </summary>
        internal bool SaveOfflineDrive(string filepath)
        {

            bool result = false;

            if (string.IsNullOrEmpty(filepath))
            {
                return result;
            }

            // DriveParameterSource must be set; its drive name is used to look up the matching
            // OfflineDriveX80 on the selector's server.
            string selectedDrive = DriveParameterSource.DriveProperties.Name;

            // retrieve tree structure
            OfflineDriveX80 oDrive = OfflineDriveSelector.Instance.Server.GetDrive(selectedDrive) as OfflineDriveX80;

            if (oDrive == null)
            {
                return false;
            }

            // These backup items are edited in place further down: the macro entry and the
            // language entry get new Content before encoding.
            List<BackupFileItem> backupList = oDrive.GetBackupFileItems();
            if (backupList == null)
            {
                return false;
            }

            // store in data structures                
            MemoryStream streamMacroUFF = null;
            MemoryStream streamParameteringSequence = null;
            MemoryStream streamLangENU_PAN = null;
            MemoryStream streamModifyList = null;

            List<ZipStream> zipStreams = null;
            try
            {

                ParameterFileContent parContent = new ParameterFileContent();

                // Collects family, software and variant. It is serialized only when a macro stream
                // was created, as modifyList.json.
                OfflineDriveInfo driveInfo = new OfflineDriveInfo
                {
                    Family = oDrive.Properties.ProductFamily,
                    Software = oDrive.Properties.SystemSoftwareVersion,
                    Variant = oDrive.Properties.LoadingPackageVersion,
                };

                // Every parameter is copied into parContent for the XML, but only parameters not
                // flagged NoBackUp go into allparams, which feeds the UFF value update. The cast
                // throws if a row is not an OfflineDriveParameterViewModelX80, and the outer catch
                // then logs it.
                List<DriveParameter> allparams = new List<DriveParameter>();
                foreach (var group in oDrive.ParameterSource.GroupList)
                {
                    ParameterFileContent.GroupData groupData = new ParameterFileContent.GroupData
                    {
                        Name = group.Name,
                        Index = group.Index
                    };
                    parContent.GroupList.Add(groupData);

                    foreach (var par in group.ParameterList)
                    {
                        parContent.ParameterList.Add(new DriveParameter(par.Parameter));
                        if (!((OfflineDriveParameterViewModelX80)par).NoBackUp)
                        {
                            allparams.Add((DriveParameter)par.Parameter);
                        }
                    }
                }
                List<BackupFileItem> backupParams = ParameterWriter.UpdateUffValuesFromParamValues(allparams, backupList, true);

                parContent.Version = "2.0";
                parContent.DriveProperties = DriveParameterSource.DriveProperties;
                if (DriveParameterSource.DriveProperties.Kind == "ACSX80")
                {
                    parContent.DriveType = ParameterFileContent.DriveTypeEnum.ACS800;
                }
                else
                {
                    parContent.DriveType = ParameterFileContent.DriveTypeEnum.ACSX80;
                }

                // Serializes the content, encodes it as UTF-8 and writes it to a fresh stream that
                // becomes the ParSeqPanel.xml entry.
                string parContentString = ClassSerializer.Serialize(parContent);
                byte[] byteArray = Encoding.UTF8.GetBytes(parContentString);
                streamParameteringSequence = new MemoryStream();
                streamParameteringSequence.Write(byteArray, 0, byteArray.Length);

                zipStreams = new List<ZipStream>();
                zipStreams.Add(new ZipStream() { FileName = "ParSeqPanel.xml", Stream = streamParameteringSequence }); // content of PSP-file as xml

                string driveFamily = oDrive.Properties.DriveModel;
                string driveVariant = (oDrive.Properties.ProductFamily);
                // Keeps only the text before the first space of the software version; for example,
                // "1.2 abc" becomes "1.2".
                string driveSoftware = (oDrive.Properties.SystemSoftwareVersion).Split(' ')[0];

                // populate UFF-file in A-zip-file
                OfflineDriveParameterSourceX80 parSrc = oDrive.ParameterSource as OfflineDriveParameterSourceX80;
                // The index map returned here is used later to rename macros in the language file.
                streamMacroUFF = CreateMacroCust(parSrc, out List<MacroUFF.macroIndexMap> macroIdxMap);
                if (streamMacroUFF != null)
                {
                    BackupFileItem macroBackupItem = null;
                    // Finds the first backup item with GroupId 10 and CommandId 1 and replaces its
                    // Content with the buffer of the macro stream.
                    foreach (BackupFileItem backupFileItem in backupList)
                    {
                        if (backupFileItem.GroupId == 10
                            && backupFileItem.CommandId == 1)
                        {
                            macroBackupItem = backupFileItem;
                            break;
                        }
                    }

                    if (macroBackupItem != null)
                    {
                        streamMacroUFF.Seek(0, SeekOrigin.Begin);
                        macroBackupItem.Content = streamMacroUFF.GetBuffer();
                    }

                    BackupFileItem langBackupItem = null;
                    // Finds the first item with GroupId 4 and CommandId 4. Its content is parsed
                    // as an ENU.PAN language file, macro names are updated through the index map,
                    // and the rebuilt bytes replace the content only when the update reports
                    // success and returns bytes.
                    foreach (BackupFileItem backupFileItem in backupList)
                    {
                        if (backupFileItem.GroupId == 4
                            && backupFileItem.CommandId == 4)
                        {
                            langBackupItem = backupFileItem;
                            break;
                        }
                    }
                    if (langBackupItem != null)
                    {
                        Core.Utils.DriveLangTools.LangENU_PAN langENU_PAN = new Core.Utils.DriveLangTools.LangENU_PAN(Logger);
                        langENU_PAN.PopulateItemsFromLangFile(langBackupItem.Content);

                        // update the names in the lang file
                        MacroUFF MacroUFF = new MacroUFF(parSrc);
                        if (MacroUFF.UpdateMacroNames(macroIdxMap, ref langENU_PAN))
                        {
                            byte[] langBytes;
                            langBytes = langENU_PAN.CreateENU_PAN();
                            if (langBytes != null)
                            {
                                langBackupItem.Content = langBytes;
                            }
                        }
                    }


                    // A failure here is logged but does not abort the save; the archive is then
                    // written without modifyList.json.
                    try
                    {
                        // store additional the modify List to display the macro names in the parameters
                        streamModifyList = ClassSerializer.SerializeToMS(driveInfo) as MemoryStream;
                        zipStreams.Add(new ZipStream() { FileName = "modifyList.json", Stream = streamModifyList });
                    }
                    catch (Exception ex)
                    {

                        Logger.Error("ModifyList serialize error: " + ex.Message);
                    }
                }
                // Builds the entry name from model, family and shortened software; for example,
                // model "M", family "F" and software "1.2" give "M_F_1.2.uff".
                string fileName = driveFamily + "_" + driveVariant + "_" + driveSoftware + ".uff";
                    
                // Encodes the items returned by the UFF value update into the .uff entry.
                streamLangENU_PAN = new MemoryStream(backupDataConverter.Encode(1u, backupParams));
                zipStreams.Add(new ZipStream() { FileName = fileName, Stream = streamLangENU_PAN });

                // save zip file
                new Compressor(LocalizationProvider).Compress(filepath, zipStreams);
            }
            catch (Exception ex)
            {
                Logger.Error("SaveOfflineDrive: " + ex.Message);
            }
            finally
            {
                // Closes every stream and clears the list on both success and failure; the entries
                // hold no data once the method returns.
                if (streamParameteringSequence != null)
                {
                    streamParameteringSequence.Close();
                }
                if (streamLangENU_PAN != null)
                {
                    streamLangENU_PAN.Close();
                }
                if (streamMacroUFF != null)
                {
                    streamMacroUFF.Close();
                }
                if (streamModifyList != null)
                {
                    streamModifyList.Close();
                }
                if (zipStreams != null)
                {
                    zipStreams.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Refreshes parameter values of the offline source from a backup stream. A null stream
        /// returns false. Any other stream is closed in finally, including when the source is not
        /// offline.
        /// </summary>
        internal bool UpdateValues(MemoryStream streamBackup)
        {
            bool result = false;
            if (streamBackup == null)
            {
                return false;
            }
            try
            {

                // result records whether OriginalSource is an offline source; the update runs only
                // in that case.
                OfflineDriveParameterSourceX80 oDrive = OriginalSource as OfflineDriveParameterSourceX80;
                if (oDrive == null)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
                if (result)
                {
                    result = true;

                    // ignore first read results. If another tool was connected
                    // some parameters might read a disconnected error
                    for (int i = 0; i < 3; i++)
                    {
                        // The update runs up to three times on the same stream and stops at the
                        // first pass that reports failure, which makes the method return false.
                        if (!ParameterReader.UpdateParameterValuesFromBackup(oDrive, streamBackup))
                        {
                            result = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error("UpdateValues: " + ex.Message);
            }
            finally
            {
                streamBackup.Close();
            }
            return result;
        }

        /// <summary>
        /// Unsubscribes from the current source and removes the drive, looked up by name, from the
        /// offline selector's server before the base cleans up. With no source, an empty name is
        /// passed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (DriveParameterSource != null)
            {
                DriveParameterSource.ConnectionChanged -= DriveParameterSource_ConnectionChanged;
            }

            string driveName = DriveParameterSource?.DriveProperties?.Name ?? string.Empty;

            OfflineDriveSelector.Instance.Server.RemoveDrive(driveName);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Any macro change rebuilds the macro columns of the view.
        /// </summary>
        protected override void DriveParameterSource_MacroChanged(MacroChangedEventArg obj)
        {
            UpdateMacroColumns();
        }        

        /// <summary>
        /// With macros enabled, only rows that GetValidParameterRows accepts are shown; otherwise
        /// the rows pass through unchanged.
        /// </summary>
        protected override IEnumerable<BrowserParameterItem> FilterParametersForVisuals(IEnumerable<BrowserParameterItem> parameters)
        {
            if (ParameterBrowserView.IsMacroEnabled)
            {
                return GetValidParameterRows(parameters);
            }
            return parameters;
        }

        /// <summary>
        /// Detaches the handler from the old source before replacing it, so an old source no longer
        /// triggers button refreshes and the handler is not attached twice.
        /// </summary>
        protected override void InitDrive()
        {
            if (DriveParameterSource != null)
            {
                DriveParameterSource.ConnectionChanged -= DriveParameterSource_ConnectionChanged;
            }

            // Goes through the overridden setter, so OfflineDriveParameterSourceX80 is refreshed
            // too; a missing DriveInstance sets null.
            DriveParameterSource = DriveInstance?.GetParameterSource();

            if (DriveParameterSource != null)
            {
                DriveParameterSource.ConnectionChanged += DriveParameterSource_ConnectionChanged;
            }

            // Queued on the dispatcher rather than run inline, so the buttons update on the UI
            // thread after this method returns.
            DispatcherProxy.BeginInvoke(new Action(() => RefreshButtons()));

            // The user-set view model receives the new source even when it is null.
            _UserSetVM.SetParameterSource(DriveParameterSource, OpenedFileRef);
        }

        protected override void InitializeView()
        {
            // Macro and copy features are switched on only after the base has set up the view.
            base.InitializeView();

            if (ParameterBrowserView != null)
            {
                ParameterBrowserView.IsMacroEnabled = true;
                ParameterBrowserView.IsCopyEnabled = true;
            }
        }

        /// <summary>
        /// The model counts as initialized once any parameter source is attached.
        /// </summary>
        protected override bool IsModelInitialized()
        {
            return DriveParameterSource != null;
        }

        /// <summary>
        /// Ignores negative group indexes. Macro rows are added to the group and its invalid rows
        /// are marked only when the offline source holds at least one user parameter set; each step
        /// uses its own handler instance.
        /// </summary>
        public override void LoadGroupParamsFromOtherSources(int groupIndex, bool isGroupVisible)
        {
            if (groupIndex < 0)
            {
                return;
            }

            bool hasParams;
            if (OfflineDriveParameterSourceX80 != null)
            {
                List<IUserParameterSet> userParameterSets = OfflineDriveParameterSourceX80.GetAllParameterSets();

                hasParams = (userParameterSets != null && userParameterSets.Count > 0);
            }
            else hasParams = false;

            if ((hasParams == true) && (OfflineDriveParameterSourceX80 != null))
            {
                BrowserMacroDynamicParametersHandler mp = getMacroParametersHandler();
                if (mp != null)
                {
                    mp.AddMacroParametersToGroup(groupIndex);
                }

                BrowserMacroDynamicParametersHandler mpDyn = getMacroParametersHandler();
                if (mpDyn != null)
                {
                    mpDyn.SetInValidRowsforGroup(groupIndex);
                }
            }
        }

        /// <summary>
        /// Does the same as the per-group version but for all groups. It returns false when there
        /// is no offline source or no parameter sets, and true after the macro rows are added and
        /// invalid value rows are marked.
        /// </summary>
        protected override bool LoadParamsFromOtherSources()
        {
            bool hasParams;
            // provide extended paramters if exists
            if (OfflineDriveParameterSourceX80 != null)
            {
                List<IUserParameterSet> userParameterSets = OfflineDriveParameterSourceX80.GetAllParameterSets();
                hasParams = (userParameterSets != null && userParameterSets.Count > 0);
            }
            else hasParams = false;

            if ((hasParams == false) || (OfflineDriveParameterSourceX80 == null))
            {
                return false;
            }

            BrowserMacroDynamicParametersHandler mp = getMacroParametersHandler();
            if (mp != null)
            {
                mp.AddMacroParameters();
            }

            BrowserMacroDynamicParametersHandler mpDyn = getMacroParametersHandler();
            if (mpDyn != null)
            {
                mpDyn.SetInValidValueRows();
            }
            return true;
        }

        /// <summary>
        /// Stores the new channel and node and rebuilds the drive binding from them.
        /// </summary>
        protected override void ParameterBrowserView_ChangeDriveTarget(object sender, ChangeDriveEventArgs e)
        {
            Channel = e.Channel;
            DriveNode = e.Node;
            InitDrive();
        }

        /// <summary>
        /// Restores the offline values to a connected drive. It ignores senders that are not the
        /// view and does nothing in the Entry version. It asks whether to download macros only or
        /// do a full restore, then saves the offline state to the opened file and restores from
        /// that file.
        /// </summary>
        protected override void ParameterBrowserView_CopyOfflineValuesToDrive(object sender, System.EventArgs e)
        {
            ParameterBrowserView_V2 view = sender as ParameterBrowserView_V2;
            if (view == null)
            {
                return;
            }

            if (AppSettingsProvider.Version == Lib.Utils.DriveUserVersion.Entry)
            {
                return;
            }

            // in VBUE the drive has to be selected online downstream
            if ((AppSettingsProvider.Version == Lib.Utils.DriveUserVersion.Pro) && (Channel == 0) && (DriveNode == 0))
            {
                // select the only visible drive
                view.SelectTheOnlyDrive();

                if ((Channel == 0) && (DriveNode == 0))
                {
                    view.DriveChange();

                    if ((Channel == 0) && (DriveNode == 0))
                    {
                        MessageWindowService.ShowDialog(Lib.UserControls.MessageWindowServices.DialogType.Failed,
                            new Lib.UserControls.MessageWindowServices.DialogConfiguration(
                                LocalizationProvider.GetTranslation("SelectAndConnectDrive"),
                                LocalizationProvider.GetTranslation("Failed"), new Guid("7fb95b2a-aac5-500f-a1ca-62a7084b1ef4")));
                        return;
                    }
                }
            }

            // Stops with a failure dialog when the view has transfer to the drive disabled.
            if (!ParameterBrowserView.IsTransferToDriveEnabled)
            {
                MessageWindowService.ShowDialog(Lib.UserControls.MessageWindowServices.DialogType.Failed,
                    new Lib.UserControls.MessageWindowServices.DialogConfiguration(LocalizationProvider.GetTranslation("RestoreFromOffline"), LocalizationProvider.GetTranslation("Failed"), new Guid("ebf72146-ba22-5d56-b38b-5899e4c12822")));
                return;
            }

            RestoreBackup restoreBackup = container.Resolve<RestoreBackup>();

            if (AppSettingsProvider.Version == Lib.Utils.DriveUserVersion.Entry)
            {
                MessageWindowService.ShowDialog(Lib.UserControls.MessageWindowServices.DialogType.Failed,
                    new Lib.UserControls.MessageWindowServices.DialogConfiguration(LocalizationProvider.GetTranslation("CouldNotLoadRestoreBackup"), LocalizationProvider.GetTranslation("Failed"), new Guid("2cc8a199-baf6-569d-a82a-634f93abc9ca")));
                return;
            }

            try
            {
                bool downloadMacroChanges = false;

                string Header = LocalizationProvider.GetTranslation("DownloadMacroChanges");
                string subMsg1 = LocalizationProvider.GetTranslation("SubMessage1"), subMsg2 = LocalizationProvider.GetTranslation("SubMessage2");
                double nWidth = 0, nHeight = 0;

                string message = Header + System.Environment.NewLine
                                        + subMsg1 + System.Environment.NewLine
                                        + subMsg2;

                Core.Lib.Utils.ExtensionMethods.GetStringDrawingSize(message, out nWidth, out nHeight);

                if (nWidth < 300) { nWidth = 300; }

                MacroDownloadDialog mChangesDialog = new MacroDownloadDialog(message, Helpers.MainWindow);

                // show the selection screen           
                var response = mChangesDialog.ShowDialog();

                // A dialog closed without a result (null) or cancelled (false) ends the operation
                // with nothing sent.
                if (!response.HasValue)
                {
                    return;
                }

                if (response == false)
                {
                    return;
                }

                // MacrosOnly sets downloadMacroChanges; any other download type leaves it false.
                if (mChangesDialog.DownloadType == MacroDownLoadType.MacrosOnly)
                {
                    downloadMacroChanges = true;
                }
                else if (mChangesDialog.DownloadType == MacroDownLoadType.FullRestore)
                {
                    downloadMacroChanges = false;
                }

                MemoryStream streamUFF = null;
                byte[] fileContent = null;

                // The macro stream and the language bytes are built only for an offline source;
                // otherwise both stay null when passed to Restore.
                OfflineDriveParameterSourceX80 oDrive = OriginalSource as OfflineDriveParameterSourceX80;
                if (oDrive != null)
                {
                    // populate UFF-file in A-zip-file
                    streamUFF = CreateMacroCust(oDrive, out List<MacroUFF.macroIndexMap> macroIdxMap);

                    Core.Utils.DriveLangTools.LangENU_PAN langENU_PAN = new Core.Utils.DriveLangTools.LangENU_PAN(Logger);

                    IServer server = InstanceContainer.UnityContainer.Resolve(typeof(IServer)) as IServer;
                    if (server == null)
                    {
                        Logger.Error("Server is not available");
                    }

                    byte[] langFile;
                    // The drive's ENU.PAN file is read through the server, and a return code of 0
                    // counts as success. When the server is missing or the read fails, the
                    // language object stays unpopulated, but macro names are still applied to it.
                    if (server != null && server.ReadFile(Channel, DriveNode, "", "ENU.PAN", out langFile) == 0)
                    {
                        langENU_PAN.PopulateItemsFromLangFile(langFile);
                    }

                    MacroUFF MacroUFF = new MacroUFF(oDrive);
                    if (MacroUFF.UpdateMacroNames(macroIdxMap, ref langENU_PAN))
                    {
                        fileContent = langENU_PAN.CreateENU_PAN();
                    }
                }

                // Writes the current offline state into the opened file, because the restore below
                // reads from that same path.
                SaveOfflineDriveToFile(openedFileRef);

                bool isSingleParam = false; // false means to download also the user sets, param groups
                int result = restoreBackup.Restore(openedFileRef, null, isSingleParam, Channel, DriveNode, streamUFF, downloadMacroChanges, fileContent);

                // Only a successful macros-only restore (result 0) marks the macro changes as
                // downloaded and rebuilds the macro columns.
                if (downloadMacroChanges && result == 0)
                {
                    //When macro Changes are successfully restored the Dynamic Parameters handling is done below
                    OfflineDriveParameterSourceX80.IsMacroChangesDownloaded = true;
                    UpdateMacroColumns();
                }
            }
            catch (Exception ex)
            {
                MessageWindowService.ShowDialog(Lib.UserControls.MessageWindowServices.DialogType.Failed,
                    new Lib.UserControls.MessageWindowServices.DialogConfiguration(LocalizationProvider.GetTranslation("ErrorApplyAllRestore"),
                        LocalizationProvider.GetTranslation("Failed"), new Guid("2f000042-f5ae-5799-9ebf-96756d620458")));
                Logger.Error("ErrorApplyAllRestore: " + ex.Message);
            }
        }

        /// <summary>
        /// Lets the user save the offline drive as a .sef file. When the target already exists, the
        /// archive is first written to the name plus "_tmp", then copied over the original, and the
        /// temporary file is deleted.
        /// </summary>
        protected override void ParameterBrowserView_SaveParameterSource(object sender, System.EventArgs e)
        {
        
            bool? value = false;

            string file = string.Empty;

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            // The suggested file name includes the drive name; the filter text comes from a
            // localization key built from this class's namespace.
            sfd.FileName = string.Format("See_DRAVEVIO_{0}", DriveParameterSource.DriveProperties.Name);
            sfd.CheckFileExists = false;
            sfd.OverwritePrompt = true;
            sfd.Filter = LocalizationProvider.GetTranslation(this.GetType().Namespace + ".SEFFilter") + "|*.sef";
            sfd.DefaultExt = ".sef";
            value = sfd.ShowDialog();

            file = sfd.FileName;

            // A null dialog result returns at once. A false result skips the save but still runs
            // the macro update at the end.
            if( value.HasValue == false)
            {
                return;
            }

            bool fileExists = false;
            string originalPath = string.Empty;
            string path = string.Empty;
            string tempSuffix = string.Empty;

            if (value == true)
            {
                if (FileSystem.File.Exists(file))
                {
                    fileExists = true;
                    tempSuffix = "_tmp";
                }

                originalPath = file;
                path = originalPath;

                if (fileExists)
                {
                    path = path + tempSuffix;
                }

                FileInfo fileInfo = new FileInfo(path);
                // The save runs only for a .sef extension. With the suffix, "a.sef" becomes
                // "a.sef_tmp", whose extension ".sef_tmp" still matches ".sef" plus the suffix.
                if (string.Equals(fileInfo.Extension, ".sef" + tempSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    // Loads each group's parameters before saving so that SaveOfflineDrive sees
                    // all of them.
                    foreach (var par in DriveParameterSource.GroupList)
                    {
                        par.LoadParameters(false);                    
                    }

                    SaveOfflineDrive(path);

                    // If the copy or delete fails, the error is logged and the temporary file may
                    // remain next to the original.
                    if (fileExists && FileSystem.File.Exists(path))
                    {
                        try
                        {
                            if (FileSystem.File.Exists(originalPath))
                            {
                                FileSystem.File.Copy(path, originalPath, true);
                            }
                            FileSystem.File.Delete(path);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Replacing saved file failed: " + ex.Message);
                        }
                    }
                }
            }

            // Runs synchronously on the UI thread: it marks macro changes as downloaded when an
            // offline source exists and rebuilds the macro columns.
            DispatcherProxy.Invoke(new Action(() =>
            {
                if (OfflineDriveParameterSourceX80 != null)
                {
                    OfflineDriveParameterSourceX80.IsMacroChangesDownloaded = true;
                }
                UpdateMacroColumns();
            }));
        }

        /// <summary>
        /// Null arguments are ignored. While a macro is being initialized, events are ignored too,
        /// but the return runs through finally, so the buttons are still refreshed.
        /// </summary>
        protected override void ParameterSourceConnectionChangedEventHandler(object sender, Lib.Events.ConnectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            try
            {
                if (IsInitializingMacro) return;

                // A connection status change only triggers a full view refresh on the dispatcher.
                if (e.EventType == Lib.Events.ConnectionEventType.ConnectedStatusChanged)
                {
                    DispatcherProxy.BeginInvoke(new Action(delegate { this.ParameterBrowserView.RefreshView(true); }));
                    return;
                }

                if (e.EventType == Lib.Events.ConnectionEventType.ParametersChanged)
                {
                    // On a parameter change, the sender is reattached as the source, groups are
                    // rebuilt and the filter text is applied again, all on the dispatcher; a
                    // sender of any other type is skipped.
                    DispatcherProxy.BeginInvoke(new Action(delegate
                    {
                        OfflineDriveParameterSourceX80 parSrc = sender as OfflineDriveParameterSourceX80;
                        if (parSrc == null)
                        {
                            return;
                        }

                        AttachDriveParameterSource(parSrc);
                        SetUpGroupsInitial();
                        this.ParameterBrowserView.RaiseFilterTextEvent();
                    }));
                }
            }
            finally
            {
                // Runs for every non-null event, including ignored ones and ones that end early.
                DispatcherProxy.BeginInvoke(new Action(delegate { RefreshButtons(); }));
            }
        }

        /// <summary>
        /// Each button's enabled state comes from its accessibility check. The tooltip shows that
        /// check's description when the button is disabled, and the localized default text
        /// otherwise.
        /// </summary>
        protected override void RefreshButtons()
        {
            var copyToDriveState = IsTransferToDriveEnabled();
            ParameterBrowserView.IsTransferToDriveEnabled = copyToDriveState.IsAccessible;
            ParameterBrowserView.TransferToDriveTooltip = !copyToDriveState.IsAccessible
                ? copyToDriveState.Description
                : LocalizationProvider?.GetTranslation("TransferToDriveTooltip");

            var saveState = IsSaveParameterEnabled();
            ParameterBrowserView.IsSaveParameterEnabled = saveState.IsAccessible;
            ParameterBrowserView.SaveParameterTooltip = !saveState.IsAccessible
                ? saveState.Description
                : LocalizationProvider?.GetTranslation("SaveParameterTooltip");
        }

        protected override void RefreshView()
        {
            // Invalid value rows are marked first and invalid rows removed second, each with a new
            // handler, before the base refresh redraws the view.
            BrowserMacroDynamicParametersHandler mp = getMacroParametersHandler();
            if (mp != null)
            {
                mp.SetInValidValueRows();
            }

            BrowserMacroDynamicParametersHandler mpDyn = getMacroParametersHandler();
            if (mpDyn != null)
            {
                mpDyn.RemoveInValidRows();
            }

            base.RefreshView();
        }

        /// <summary>
        /// Builds a macro stream from the source; the out map pairs macro indexes for the later
        /// renaming in the language file.
        /// </summary>
        private static MemoryStream CreateMacroCust(OfflineDriveParameterSourceX80 parameterSource, out List<MacroUFF.macroIndexMap> macroIdxMap)
        {
            return new MacroUFF(parameterSource).CreateMacro_Cust(out macroIdxMap);
        }

        /// <summary>
        /// Connection changes of the source only trigger an asynchronous button refresh.
        /// </summary>
        private void DriveParameterSource_ConnectionChanged(object sender, Lib.Events.ConnectionChangedEventArgs e)
        {
            DispatcherProxy.BeginInvoke(new Action(() => RefreshButtons()));
        }

        /// <summary>
        /// Saves the offline drive to filePath without overwriting an existing file directly. For
        /// example, with "a.sef" present, it writes "a.sef_tmp", copies that over "a.sef" and
        /// deletes the temporary file. An empty path returns false; otherwise SaveOfflineDrive's
        /// result is returned.
        /// </summary>
        private bool SaveOfflineDriveToFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            bool result = false;
            bool fileExists = false;
            string originalPath = filePath;
            string path = string.Empty;
            string tempSuffix = string.Empty;

            if (FileSystem.File.Exists(filePath))
            {
                fileExists = true;
                tempSuffix = "_tmp";
            }

            path = originalPath;

            if (fileExists)
            {
                path = path + tempSuffix;
            }

            result = SaveOfflineDrive(path);

            // Replacement happens only if the temporary file was actually written; failures are
            // logged and leave the temporary file behind.
            if (fileExists && FileSystem.File.Exists(path))
            {
                try
                {
                    if (FileSystem.File.Exists(originalPath))
                    {
                        FileSystem.File.Copy(path, originalPath, true);
                    }
                    FileSystem.File.Delete(path);
                }
                catch (Exception ex)
                {
                    Logger.Error("Replacing saved file failed: " + ex.Message);
                }
            }

            return result;
        }
    }
}
