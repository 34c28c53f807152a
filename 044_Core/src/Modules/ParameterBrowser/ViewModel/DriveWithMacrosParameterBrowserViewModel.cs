/*
 * Adds macro editing to a drive parameter browser. It builds an offline X80 parameter source from
 * the drive's macro file and its ENU.PAN language file, merges the macro parameters into the
 * online parameter groups, and writes offline macro edits back to the drive. Data flows in two
 * directions. The upload command reads the drive's files on a background worker, then parses them
 * into an offline drive on the dispatcher and attaches the result. The copy-to-drive action first
 * compares the drive's current macro checksum with the stored one, then serializes the offline
 * macros and writes them with RestoreBackup. Three pieces of state are shared:
 * OfflineDriveParameterSourceX80, its IsMacroChangesDownloaded flag (which drives the
 * unsaved-changes prompts) and IsInitializingMacro (which blocks reloads during parsing).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Core.Common;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.ParameterBrowser.Views;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Utils;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.BaseClass;
using Core.Utils.DriveLangTools;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Core.Lib.Events;
using CompareItem = Core.Utils.CompareItem;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Extends the drive parameter browser with macro commands and exposes its offline macro source
    /// through IOfflineDriveSource.
    /// </summary>
    class DriveWithMacrosParameterBrowserViewModel : DriveParameterBrowserViewModel, IOfflineDriveSource
    {
        /// <summary>
        /// Kept so that CopyOfflineMacroToDrive can resolve a RestoreBackup each time it writes to
        /// the drive.
        /// </summary>
        private IUnityContainer _container;

        public DriveWithMacrosParameterBrowserViewModel(Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, Core.Lib.Interface.IServer server, Core.Lib.Files.IFileNameGenerator fileNameGenerator, Core.Lib.Interface.ICustomLogger logger, Core.Lib.Interface.ILocalizationProvider localizationProvider, Core.Lib.Interface.IDriveAccessibilityService driveAccessibilityService, System.IO.Abstractions.IFileSystem fileSystem, Core.Interfaces.IPumpMessage pumpMessage, Core.Lib.Interface.IRepository repository, Core.Lib.Interface.IWindowManager windowManager, Core.Lib.UserControls.MessageWindowServices.IMessageWindowService messageWindowService, Core.Lib.App.IAppSettingsProvider appSettingsProvider, Core.Lib.Threading.IDispatcherProxy dispatcherProxy, Unity.IUnityContainer unityContainer, Core.Utils.Interfaces.IActionWithProgressProvider actionWithProgressProvider, Core.Modules.ParameterBrowser.GroupsAndParameters.IGroupsAndParametersHandlerFactory groupsAndParametersHandlerFactory, Core.Lib.UsageAnalytics.IUsageAnalyticsCollector usageAnalyticsCollector, Core.Bluetooth.IBluetoothConnection bluetoothConnection, Core.Lib.IniParsing.IIniFileHandler iniFileHandler, Core.Modules.ParameterBrowser.UserSets.IOnlineUserSetViewModel onlineUserSetViewModel)
            : base(view, eventAggregator, server, fileNameGenerator, logger, localizationProvider, driveAccessibilityService, fileSystem, pumpMessage, repository, windowManager, messageWindowService, appSettingsProvider, dispatcherProxy, unityContainer, actionWithProgressProvider, groupsAndParametersHandlerFactory, usageAnalyticsCollector, bluetoothConnection, iniFileHandler, onlineUserSetViewModel)
        {
            _container = unityContainer;
        }


        #region Offline Support
        /// <summary>
        /// Returns the offline X80 source. It stays null until LoadOfflineDriveParameterSource has
        /// parsed a macro and assigned one, and Dispose sets it back to null.
        /// </summary>
        public IDriveParameterSource OfflineDriveParameterSource
        {
            get
            {
                return OfflineDriveParameterSourceX80;
            }
        }

        /// <summary>
        /// Each read builds a new handler over the current online and offline sources. It returns
        /// null when either source is missing, so every caller tests it for null before each call.
        /// </summary>
        private OnlineBrowserMacroDynamicParametersHandler DynamicPrmHandlerOnline
        {
            get
            {
                if(DriveParameterSource == null || OfflineDriveParameterSourceX80 == null)
                {
                    return null;
                }
                else
                {
                    return new OnlineBrowserMacroDynamicParametersHandler((IDriveParameterSource)DriveParameterSource, OfflineDriveParameterSourceX80);
                }
                
            }
        }

        /// <summary>
        /// Commands are wired only after base initialization, because InitializeCommands assigns
        /// command properties on ParameterBrowserView.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeCommands();
        }

        #endregion
        #region Language file

        /// <summary>
        /// Reads ENU.PAN for the current Channel and DriveNode. The ReadFile status is not checked,
        /// so the caller gets whatever ReadFile left in the out argument.
        /// </summary>
        public byte[] ReadLangFile()
        {
            byte[] langFile;
            ServerInstance.ReadFile(Channel, DriveNode, "", "ENU.PAN", out langFile);
            return langFile;
        }
        #endregion

        #region Protected override functions

        /// <summary>
        /// When an offline source holds macro edits that have not been written to the drive, asks
        /// Yes/No before saving. Any answer other than Yes cancels the save. With no offline
        /// source, or once the changes are downloaded, it saves directly through the base.
        /// </summary>
        public override void SaveParameterSource(string fileName = null, bool isPartialBackup = false)
        {
            if (OfflineDriveParameterSourceX80 != null && !OfflineDriveParameterSourceX80.IsMacroChangesDownloaded)
            {
                string title = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_SaveOfflineParameterSource_Title);
                string message = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_SaveOfflineParameterSource_Description);
                MessageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(
                message,
                 title,
                 new Guid("ecd0b3fb-7bd1-5e87-9462-ca73a8ff9ddb"),
                 System.Windows.MessageBoxButton.YesNo,
                 null,
                 null,
                 ContentDisplayMethod.TaskResults));

                if (MessageWindowService.Result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            base.SaveParameterSource(fileName, isPartialBackup);
        }

        /// <summary>
        /// Blocks delete when macro operations are allowed and the offline macro list is empty;
        /// otherwise the base decides. The &amp;&amp; short-circuit means the offline source is
        /// dereferenced only after IsMacroOperationsAllowed is true, and
        /// LoadOfflineDriveParameterSource sets that flag only after assigning the source.
        /// </summary>
        protected override bool CanDeleteMacro()
        {
            if (ParameterBrowserView.IsMacroOperationsAllowed && OfflineDriveParameterSourceX80.IsMacroListEmpty())
            {
                return false;
            }
            return base.CanDeleteMacro();
        }

        /// <summary>
        /// Removes the offline drive registered under this source's drive name from the shared
        /// offline server and drops the reference before base disposal. Any exception here is
        /// swallowed so that base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (OfflineDriveParameterSourceX80 != null)
                {
                    OfflineDriveSelector.Instance.Server.RemoveDrive(OfflineDriveParameterSourceX80.DriveProperties.Name);
                }

                OfflineDriveParameterSourceX80 = null;
            }
            catch (Exception)
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A macro change only refreshes the macro columns; the base handling is replaced, not
        /// extended.
        /// </summary>
        protected override void DriveParameterSource_MacroChanged(MacroChangedEventArg obj)
        {
            UpdateMacroColumns();
        }

        /// <summary>
        /// Turns on the macro, upload-macro and download-to-drive controls after the base view
        /// setup, which CanExecuteUploadMacroCommand then relies on.
        /// </summary>
        protected override void InitializeView()
        {
            base.InitializeView();
            if (ParameterBrowserView != null)
            {
                ParameterBrowserView.IsMacroEnabled = true;
                ParameterBrowserView.IsUploadMacroEnabled = true;
                ParameterBrowserView.IsDownloadToDriveButtonVisible = true;
            }
        }

        /// <summary>
        /// Merges macro parameters into one group. A negative index returns at once. Otherwise it
        /// sets dynamic indexes, adds the macro parameters, then marks invalid rows, in that order,
        /// for that group only.
        /// </summary>
        public override void LoadGroupParamsFromOtherSources(int groupIndex, bool isGroupVisible)
        {
            if (groupIndex < 0)
            {
                return;
            }

            // isExecuted turns true only for a non-null list with at least one set, so a null list
            // or a count of zero leaves the group untouched.
            List<IUserParameterSet> allMacroParams = null;
            bool isExecuted = false;
            if (OfflineDriveParameterSourceX80 != null)
            {
                allMacroParams = OfflineDriveParameterSourceX80.GetAllParameterSets();
                if (allMacroParams != null)
                {
                    if (allMacroParams.Count > 0)
                    {
                        isExecuted = true;
                    }
                }
            }

            if (isExecuted && OfflineDriveParameterSourceX80 != null)
            {
                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.SetIndexForDynamicParameters(groupIndex);

                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.AddMacroParametersToGroup(groupIndex);

                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.SetInValidRowsforGroup(groupIndex);
            }

        }

        /// <summary>
        /// Counterpart of LoadGroupParamsFromOtherSources for all groups. It returns true only when
        /// macro parameters were actually merged, which tells the connection-change handler to
        /// rebuild the groups.
        /// </summary>
        protected override bool LoadParamsFromOtherSources()
        {
            bool retVal = false;
            bool hasMacroParams = false;
            List<IUserParameterSet> allMacroParams = null;
            if (OfflineDriveParameterSourceX80 != null)
            {
                allMacroParams = OfflineDriveParameterSourceX80.GetAllParameterSets();

                if (allMacroParams != null && allMacroParams.Count > 0)
                {
                    hasMacroParams = true;
                }
            }

            if (hasMacroParams && OfflineDriveParameterSourceX80 != null)
            {
                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.SetIndexForDynamicParameters();

                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.AddMacroParameters();

                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.SetInValidValueRows();

                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Ignores null arguments, and also ignores events while IsInitializingMacro is set,
        /// because LoadOfflineDriveParameterSource holds that flag while ParseMacro runs. Only
        /// ConnectedStatusChanged events trigger a reload.
        /// </summary>
        protected override void OfflineDriveParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
            if (e == null) return;
            if (IsInitializingMacro) return;

            if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                // BeginInvoke queues the reload on the dispatcher without waiting. The group
                // rebuild and the filter refresh then run there, and a failure is logged and shown
                // in a dialog instead of escaping the handler.
                DispatcherProxy.BeginInvoke((Action)(() =>
                {
                    try

                    {
                        if (LoadParamsFromOtherSources())
                        {
                            SetUpGroupsInitial();
                            ParameterBrowserView.RaiseFilterTextEvent();
                        }

                    }
                    catch (Exception ex)
                    {

                        Logger.Error(Constants.ACTION_FAILED + ex.Message);

                        string message = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_OfflineDriveParameterSource_ConnectionChanged_Description);

                        string title = LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning);

                        MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                                message,
                                title,
                                new Guid("ba775f05-6504-57b9-b869-c2d7d60cd5a0"),
                                MessageBoxButton.OK,
                                null,
                                null,
                                ContentDisplayMethod.TaskResults));
                    }

                }));
            }
        }

        /// <summary>
        /// Refreshes the dynamic parameter indexes before the base adds the macro, but only when an
        /// offline source exists.
        /// </summary>
        protected override void OnAddMacro(MacroCreateEventParams eventparam)
        {
            if (OfflineDriveParameterSourceX80 != null)
            {
                if (DynamicPrmHandlerOnline != null)
                    DynamicPrmHandlerOnline.SetIndexForDynamicParameters();
            }
            base.OnAddMacro(eventparam);
        }

        /// <summary>
        /// Completion step of the asynchronous parameter load that InitiateMacroUploadProcess
        /// starts; it goes on to build the offline source.
        /// </summary>
        protected void OnLoadParametersComplete()
        {
            LoadOfflineDriveParameterSource();
        }

        /// <summary>
        /// Guards the write against a drive whose macro changed since it was loaded. A background
        /// task reads the drive's current macro file and checksums it. A dispatcher continuation
        /// then compares that checksum with the one stored on the offline source and warns when
        /// they differ. If the read fails (null stream), the comparison is skipped and the write
        /// goes ahead.
        /// </summary>
        protected override void ParameterBrowserView_CopyOfflineValuesToDrive(object sender, EventArgs e)
        {
            byte[] byteset1 = null;
            MemoryStream msMacro = null;
            ParameterBrowserView.Cursor = Cursors.Wait;

            Task.Factory.StartNew(() =>
            {
                msMacro = GetMacroFileFromServer();
                // The checksum is computed on the worker together with the read, so the UI thread
                // only has to compare.
                byteset1 = (byte[])Helpers.CalculateCheckSum(msMacro);
            }).ContinueWith((Task task) => DispatcherProxy.Invoke(() =>
            {
                if (msMacro != null)
                {
                    try
                    {
                        var validChecksum = true;
                        // Defaults to valid, so a missing checksum on either side lets the copy
                        // continue without a prompt.
                        if (byteset1 != null && OfflineDriveParameterSourceX80.CheckSum != null)
                            validChecksum = Helpers.IsCheckSumsSame(byteset1, OfflineDriveParameterSourceX80.CheckSum);
                        if (!validChecksum)
                        {
                            var warningMsg = LocalizationProvider.GetTranslation(StringResources.Ref_Different_Drive);
                            var warningTitle = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_SaveOfflineParameterSource_Title);
                            MessageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(
                                warningMsg,
                                warningTitle,
                                new Guid("54c2796d-7b97-51e3-8abe-bfdf3f79bf82"),
                                MessageBoxButton.YesNo,
                                null,
                                null,
                                ContentDisplayMethod.TaskResults));
                            // Only No cancels; any other result falls through to the write.
                            if(MessageWindowService.Result == MessageBoxResult.No)
                            {
                                ParameterBrowserView.Cursor = null;
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    { 
                        Logger.Error(Constants.ACTION_FAILED + ex.Message);
                    }
                    finally
                    {
                        // The finally block also runs on the early return above, so the stream is
                        // closed and the cursor restored either way.
                        msMacro.Close();
                        ParameterBrowserView.Cursor = null;
                    }
                }

                ParameterBrowserView.Cursor = null;
                // The flag is set only after a successful write while the offline source still
                // exists. Setting it silences the unsaved-changes prompts in SaveParameterSource
                // and InitiateMacroUploadProcess.
                if (CopyOfflineMacroToDrive(Channel, DriveNode) && OfflineDriveParameterSourceX80 != null)
                {
                    OfflineDriveParameterSourceX80.IsMacroChangesDownloaded = true;
                    UpdateMacroColumns();
                }
            }));
        }

        protected override void RefreshView()
        {
            if (DynamicPrmHandlerOnline != null)
                DynamicPrmHandlerOnline.SetInValidValueRows();

            if (DynamicPrmHandlerOnline != null)
                DynamicPrmHandlerOnline.RemoveInValidRows();

            base.RefreshView();
        }

        #endregion

        /// <summary>
        /// Writes the offline macro and language file to the drive.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        private bool CopyOfflineMacroToDrive(int channel, int driveNode)
        {
            RestoreBackup backup;
            MemoryStream msMacro;
            byte[] checkSum;
            byte[] langFile;
            byte[] langFileContent;
            List<MacroUFF.macroIndexMap> macroIndexMaps;

            #region BackUp
            // Entry never writes to the drive; Pro needs a drive other than channel 0, node 0, and
            // every other version resolves the restore helper and proceeds.
            switch (AppSettingsProvider.Version)
            {
                case DriveUserVersion.Pro:
                    if (channel == 0 && driveNode == 0)
                    {
                        // The view selects its only drive and applies the drive change before the
                        // error is shown.
                        ParameterBrowserView.SelectTheOnlyDrive();
                        ParameterBrowserView.DriveChange();
                        MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_CopyOnlineMacroToOffine_SelectDrive_Description), LocalizationProvider.GetTranslation(StringResources.Access_Denied), new Guid("b0babafd-b173-5a42-91da-5de09ceba390"), MessageBoxButton.OK, null, null, ContentDisplayMethod.TaskResults));
                        return false;
                    }

                    backup = _container.Resolve<RestoreBackup>();
                    break;
                case DriveUserVersion.Entry:
                    backup = _container.Resolve<RestoreBackup>();
                    MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_CopyOnlineMacroToOffine_Description), LocalizationProvider.GetTranslation(StringResources.Access_Denied), new Guid("069c8d8d-8421-528f-97e1-65c938f6ee9d"), MessageBoxButton.OK, null, null, ContentDisplayMethod.TaskResults));
                    return false;

                default:
                    backup = _container.Resolve<RestoreBackup>();
                    break;
            }
            #endregion

            try
            {
                // With no offline source there is nothing to serialize, so it reports the checksum
                // error text and fails.
                if (OfflineDriveParameterSourceX80 == null)
                {
                    MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                        LocalizationProvider.GetTranslation(StringResources.Restore_Checksum_Compare_Error),
                        LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning),
                        new Guid("c5a989ab-d413-5bfd-9c02-9a402d9c254f"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.TaskResults));
                    return false;
                }

                // MacroUFF serializes the offline source into a macro stream. It also returns
                // index maps, which UpdateMacroNames uses below to write macro names into the
                // language file.
                var macroUff = new MacroUFF(OfflineDriveParameterSourceX80);
                msMacro = macroUff.CreateMacro_Cust(out macroIndexMaps);

                checkSum = null;
                if (msMacro != null)
                {
                    // Rewinds so the checksum covers the whole macro, then returns to that
                    // position (0), so Restore reads the stream from the start.
                    msMacro.Seek(0, SeekOrigin.Begin);
                    var position = msMacro.Position;
                    checkSum = (byte[])Helpers.CalculateCheckSum(msMacro);
                    msMacro.Seek(position, SeekOrigin.Begin);
                }

                // langFile stays null, and is passed to Restore as null, unless UpdateMacroNames
                // reports a change. When ReadFile returns non-zero, objLang stays unpopulated but
                // UpdateMacroNames still runs on it.
                langFile = null;
                if (ServerInstance != null)
                {
                    var objLang = new LangENU_PAN(Logger);
                    if (ServerInstance.ReadFile(channel, driveNode, "", "ENU.PAN", out langFileContent) == 0)
                        objLang.PopulateItemsFromLangFile(langFileContent);

                    if (macroUff.UpdateMacroNames(macroIndexMaps, ref objLang))
                        langFile = (byte[])objLang.CreateENU_PAN();
                }

                // A result of -1 from Restore means failure; any other value counts as success.
                if (backup.Restore("", null, false, channel, driveNode, msMacro, true, langFile) == -1)
                {
                    MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                        LocalizationProvider.GetTranslation(StringResources.Restore_Checksum_Compare_Error),
                        LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning),
                        new Guid("2a720d00-b05a-5b4f-a7e4-b4e93d3e0891"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.TaskResults));
                    return false;
                }

                // The checksum is stored only after a successful write. It becomes the reference
                // that the next copy compares against the drive's macro.
                if (checkSum != null)
                    OfflineDriveParameterSourceX80.CheckSum = checkSum;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported and returns false, so the caller leaves
                // IsMacroChangesDownloaded unchanged.
                var failmsgtitle = LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning);
                var localizationFailMsg = LocalizationProvider.GetTranslation(StringResources.Restore_Checksum_Compare_Error);
                MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(localizationFailMsg, failmsgtitle, new Guid("55fbc801-1e2d-524c-ab23-c9ca11e26d7a"), MessageBoxButton.OK, null, null, ContentDisplayMethod.TaskResults));
                Logger.Error(Constants.ACTION_FAILED + ex.Message);

                return false;
            }

            return true;

        }

        /// <summary>
        /// A non-zero ReadFile status yields null; a status of zero wraps the bytes in a new stream
        /// positioned at 0, which the caller must close.
        /// </summary>
        private MemoryStream GetMacroFileFromServer()
        {
            MemoryStream msMacro;
            byte[] data;
            if (ServerInstance.ReadFile(Channel, DriveNode, "", DefaultPaths.MacroFileFieldBusLanguage, out data) != 0)
            {
                msMacro = null;
            }
            else
            {
                msMacro = new MemoryStream(data);
            }
            return msMacro;
        }
        

        #region Command Helpers
        /// <summary>
        /// Each command is marked active. Delete and add defer to CanDeleteMacro and CanAddMacro,
        /// and upload to IsMacroEnabled, which InitializeView sets to true.
        /// </summary>
        private void InitializeCommands()
        {
            ParameterBrowserView.UploadMacrosCommand = new DelegateCommand(ExecuteUploadMacroCommand, CanExecuteUploadMacroCommand) { IsActive = true };
            ParameterBrowserView.DeleteMacroCommand = new DelegateCommand(DeleteMacro, CanDeleteMacro) { IsActive = true };
            ParameterBrowserView.AddNewMacroCommand = new DelegateCommand(() => AddMacro(), CanAddMacro) { IsActive = true };
        }

        private void ExecuteUploadMacroCommand()
        {
            InitiateMacroUploadProcess();
        }

        private bool CanExecuteUploadMacroCommand()
        {
            return ParameterBrowserView.IsMacroEnabled;
        }
        #endregion

        

        /// <summary>
        /// Sets the wait cursor, then asks before discarding macro edits that have not been
        /// downloaded; any answer other than Yes cancels and resets the cursor. If parameters are
        /// already loaded it builds the offline source at once; otherwise it loads them
        /// asynchronously and builds on completion. On the success path, the finally block in
        /// LoadOfflineDriveParameterSource clears the cursor.
        /// </summary>
        private void InitiateMacroUploadProcess()
        {
            ParameterBrowserView.Cursor = Cursors.Wait;
            try
            {
                if (OfflineDriveParameterSourceX80 != null && !OfflineDriveParameterSourceX80.IsMacroChangesDownloaded)
                {
                    var message = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_SaveOfflineParameterSource_Description);
                    var title = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_SaveOfflineParameterSource_Title);

                    MessageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(
                            message,
                            title,
                            new Guid("be0624f6-0318-5901-a0f5-8029cecb0d18"),
                            MessageBoxButton.YesNo,
                            null,
                            null,
                            ContentDisplayMethod.TaskResults));

                    if (MessageWindowService.Result != MessageBoxResult.Yes)
                    {
                        ParameterBrowserView.Cursor = null;
                        return;
                    }
                }

                if (ParametersAreAlreadyLoaded())
                {
                    LoadOfflineDriveParameterSource();
                }
                else
                {
                    // The completion handler marshals OnLoadParametersComplete onto the
                    // dispatcher, so the offline build starts from the UI thread.
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
                    LoadParametersAsync(backgroundWorker);
                }
            }
            catch (Exception)
            {
                // An exception only resets the cursor; nothing is logged or shown.
                ParameterBrowserView.Cursor = null;
            }

        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DispatcherProxy.Invoke(() => OnLoadParametersComplete());
        }

        private void AttachOnlineParameterSource()
        {
            // Runs after any offline attach, so the online source is attached last and the groups
            // are rebuilt from it.
            IDriveParameterSource onlineSource = (IDriveParameterSource)ServerInstance.GetParameterSource(Channel, DriveNode);
            if (onlineSource != null)
            {
                AttachDriveParameterSource(onlineSource);
                SetUpGroupsInitial();
            }
        }

        /// <summary>
        /// Runs in two phases. On a worker, it builds a drive reference from the online drive's
        /// family, software and loading-package versions, looks up the matching offline reference
        /// file, and reads the macro and language files. On the dispatcher, it finds or creates the
        /// offline drive, parses the macro, stores the checksum, attaches the offline source and
        /// updates the transfer-to-drive state. It then re-attaches the online source and refreshes
        /// the filter.
        /// </summary>
        private void LoadOfflineDriveParameterSource()
        {
            try
            {
                // The drive properties are read on the calling thread before the worker starts;
                // the worker uses only the captured values.
                Core.Lib.BaseClass.DriveProperties driveProperties = (Core.Lib.BaseClass.DriveProperties)((IDriveParameterSource)DriveParameterSource).DriveProperties;
                MemoryStream msMacro = null;
                OfflineDriveItemRef driveRef = null;
                byte[] langFile = null;

                // No cancel button is shown, matching a worker that does not support cancellation.
                // The completion handler closes the window first.
                ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);
                progressDialog.Description = Environment.NewLine + LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_LoadOfflineDriveParameterSource_Progress_Description);
                progressDialog.CancelButtonVisibility = Visibility.Hidden;
                progressDialog.ProgressBarVisibility = Visibility.Visible;
                progressDialog.CreateCustomWindow();

                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.WorkerSupportsCancellation = false;
                backgroundWorker.DoWork += (sender, e) =>
                {
                    try
                    {
                        OfflineDriveItemRef newDriveRef = new OfflineDriveItemRef();
                        newDriveRef.Family = new CompareItem() { version = driveProperties.ProductFamily };
                        newDriveRef.Software = new CompareItem() { version = driveProperties.SystemSoftwareVersion };
                        newDriveRef.Variant = new CompareItem() { version = driveProperties.LoadingPackageVersion };
                        // driveRef is shared with the completion handler through the closure; the
                        // completion handler proceeds only when it is non-null.
                        driveRef = newDriveRef;

                        // The container is initialized before the lookup. The lookup uses the
                        // family, software and variant versions, and an empty or null result means
                        // no matching reference file exists.
                        OfflineDriveSelector.Instance.InitalizeContainer();
                        string fileRef = OfflineDriveSelector.Instance.FindOfflineFileRef(driveRef.Family.version, driveRef.Software.version, driveRef.Variant.version);

                        if (string.IsNullOrEmpty(fileRef))
                        {
                            MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                                                LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_LoadOfflineDriveParameterSource_ReferenceFileNotAvailable_Description),
                                                LocalizationProvider.GetTranslation(StringResources.Access_Denied),
                                                new Guid("f84847f8-6a14-5b72-953c-44143bfcd2f3"),
                                                MessageBoxButton.OK,
                                                null,
                                                null,
                                                ContentDisplayMethod.TaskResults));
                            return;
                        }
                        else
                            driveRef.FileRef = fileRef;

                        msMacro = GetMacroFileFromServer();
                        langFile = ReadLangFile();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(Constants.ACTION_FAILED + ex.Message);
                    }
                };
                backgroundWorker.RunWorkerCompleted += (sender, e) => DispatcherProxy.Invoke(() =>
                {
                    try
                    {
                        progressDialog.CloseCustomWindow();
                        OfflineDriveServer driveServer = (OfflineDriveServer)OfflineDriveSelector.Instance.Server;
                        if (driveServer != null && driveRef != null)
                        {
                            IOpcDrive opcDrive = (IOpcDrive)ServerInstance.GetDrive(Channel, DriveNode);
                            if (opcDrive == null) return;

                            string offlineDriveName = driveServer.GetOfflineDriveName(opcDrive);

                            // Reuses an offline drive already registered under the derived name
                            // and creates one only when none exists, so repeated uploads reuse the
                            // same offline drive.
                            IOpcDrive drive = (IOpcDrive)driveServer.GetDrive(offlineDriveName);
                            if (drive == null)
                                drive = (IOpcDrive)driveServer.CreateOfflineDrive(opcDrive, driveRef);

                            if (drive != null && drive is OfflineDriveX80)
                            {
                                // Set so that connection-change events raised while the macro is
                                // parsed do not trigger a reload. It is cleared after ParseMacro
                                // and also in the catch block.
                                IsInitializingMacro = true;
                                // Checksums from the current position (0 for a fresh stream), then
                                // seeks back so ParseMacro reads the same bytes.
                                var position = msMacro.Position;
                                byte[] checkSum = (byte[])Helpers.CalculateCheckSum(msMacro);
                                msMacro.Seek(position, SeekOrigin.Begin);
                                IDriveParameterSource drivePrmSource = (IDriveParameterSource)drive.GetParameterSource();
                                if (drivePrmSource != null && drivePrmSource is OfflineDriveParameterSourceX80)
                                {
                                    OfflineDriveParameterSourceX80 offSrc = drivePrmSource as OfflineDriveParameterSourceX80;
                                    OfflineDriveX80 offDrive = drive as OfflineDriveX80;
                                    driveServer.ParseMacro(msMacro, langFile, offDrive, OriginalSource);
                                    IsInitializingMacro = false;
                                    // The source was just parsed from the drive, so it matches the
                                    // drive and no unsaved-changes prompt is needed.
                                    offSrc.IsMacroChangesDownloaded = true;

                                    IOfflineDriveDescContext desc = new OfflineDriveDescContext(offSrc);
                                    OfflineDriveParameterSourceX80 = (OfflineDriveParameterSourceX80)desc.OfflineDriveParameterSource;
                                    AttachDriveParameterSource(offSrc);

                                    // This checksum is the reference that
                                    // ParameterBrowserView_CopyOfflineValuesToDrive compares
                                    // against the drive before writing.
                                    OfflineDriveParameterSourceX80.CheckSum = checkSum;

                                    ParameterBrowserView.IsMacroOperationsAllowed = true;
                                    // When transfer is not accessible, the tooltip shows the
                                    // status description instead of the normal text.
                                    var status = IsTransferToDriveEnabled();
                                    ParameterBrowserView.IsTransferToDriveEnabled = status.IsAccessible;
                                    ParameterBrowserView.TransferToDriveTooltip = !status.IsAccessible ? status.Description : LocalizationProvider?.GetTranslation(StringResources.Transfer_To_Drive_Tooltip);
                                }
                            }
                        }

                        // Runs whether or not an offline drive was built, so the online source is
                        // re-attached and the groups set up on every path that gets here without
                        // an exception.
                        AttachOnlineParameterSource();

                        ParameterBrowserView.RaiseFilterTextEvent();

                        return;
                    }
                    catch (Exception ex)
                    {
                        IsInitializingMacro = false;
                        Logger.Error(Constants.ACTION_FAILED + ex.Message);

                        var message = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_LoadOfflineDriveParameterSource_Description);

                        var title = LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning);

                        MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                                message,
                                title,
                                new Guid("5ad4c9df-3ecf-5d1d-b450-15b008919922"),
                                MessageBoxButton.OK,
                                null,
                                null,
                                ContentDisplayMethod.TaskResults));
                        return;
                    }
                    finally
                    {
                        // Closes the stream and clears the wait cursor on success, on early return
                        // and on failure alike.
                        if (msMacro != null)
                            msMacro.Close();
                        ParameterBrowserView.Cursor = null;

                    }
                });
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Covers failures before the worker starts, such as reading the drive properties
                // or creating the progress window.
                ParameterBrowserView.Cursor = null;

                Logger.Error(Constants.ACTION_FAILED + ex.Message);

                var message = LocalizationProvider.GetTranslation(StringResources.M_DwMPBVM_LoadOfflineDriveParameterSource_Description);

                var title = LocalizationProvider.GetTranslation(StringResources.MainWindow_cmbDrives_Warning);

                MessageWindowService.ShowDialog(DialogType.Failed, new DialogConfiguration(
                        message,
                        title,
                        new Guid("024c3aed-ca97-5641-b382-8bf378428ab9"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.TaskResults));
            }
        }
    }
}
