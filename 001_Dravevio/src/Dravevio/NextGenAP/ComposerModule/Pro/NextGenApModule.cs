/*
 * Adds a navigation entry for each drive and, when it is chosen, opens one view per drive
 * (composed from add-on assemblies) and serves that view's requests through the module-wide
 * message bus. Initialize registers the entry, listens for Bluetooth drives and loads extension
 * assemblies. OpenModule and OpenBluetoothModule check the host, read the drive's engine version
 * and writer lock state, and hand off to ShowModule. ShowModule creates or activates the view,
 * hooks drive events, subscribes the request handlers once and publishes DriveConnectedMessage.
 * Each handler resolves the drive's adaptive program through _frameworkMessageSender, which the
 * Bluetooth path can replace, and answers with a result message or UnsupportedDriveMessage.
 * OnWindowClosed unhooks the events and removes the view from _adaptiveProgramDictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.WindowManager;
using Core.UserControls.Dialogs;
using Core.Utils;
using Unity;
using Microsoft.Practices.Prism.Modularity;
using PathNameComparison;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    [Module(ModuleName = "NextGenAp")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    public partial class NextGenApModule : ModuleBase
    {
        public static string AssemblyDirectory
        {
            // NoInlining stops this getter from being inlined into a caller in another assembly,
            // so GetExecutingAssembly keeps reporting this module's assembly.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                var codeBase = Assembly.GetExecutingAssembly().CodeBase;
                var uriBuilder = new UriBuilder(codeBase);
                var uriPath = Uri.UnescapeDataString(uriBuilder.Path);
                return Path.GetDirectoryName(uriPath);
            }
        }

        /// <summary>
        /// Read from the shared connection options on every access, so the checks in ShowModule and
        /// IsApEngineAccessible use the current setting, not the setting at startup.
        /// </summary>
        private bool IsBluetoothConnection => InstanceContainer.ConnectionOptions == ConnectionEnum.Bluetooth;

        #region NavigationItem

        #region private variables
        /// <summary>
        /// Translated name under which the navigation entry was last registered or renamed.
        /// UpdateDriveNavigationItemName passes it as the old name, so it must match what the
        /// register controller holds.
        /// </summary>
        private string _driveNavItemName;
        #endregion

        #region private methods
        /// <summary>
        /// This method add the new drive navigation item for the one that were already registred
        /// that allow each drive to create his own new navigation item.
        /// The itemName receives the translated name of the new navigation item.
        /// </summary>
        /// <param name="translationId"></param>
        /// <param name="itemName"></param>
        /// <param name="callback"></param>
        protected void AddDriveNavigationItem(string translationId, ref string itemName, Action<string, int, int> callback)
        {
            // Before adding this new navigation item, check that the translationId exist
            // If it doesn't exist return and doesn't add the navigation item
            var translation = _localizationProvider.GetTranslation(translationId);
            // A missing translation aborts the registration, and itemName keeps its previous
            // value.
            if (String.IsNullOrEmpty(translation))
                return;

            // The same translation and callback are registered for every known drive and for the
            // offline virtual drive.
            _registerController.AddItemAndRegisterActionToAllDrives(translationId, translation, callback);
            _registerController.AddItemToOfflineVirtualDrive(translationId, translation, callback);

            // set the name of the new item name
            itemName = translation;
        }

        /// <summary>
        /// Just update the name of the drive navigation item that will appear in the item
        /// navigation menu
        /// </summary>
        /// <param name="translationId"></param>
        /// <param name="oldName"></param>
        protected void UpdateDriveNavigationItemName(string translationId, ref string oldName)
        {
            // When the new language has no translation, both the controller and oldName stay
            // unchanged, so a later language change still finds the entry by the last name that
            // worked.
            string newName = _localizationProvider.GetTranslation(translationId);
            if (String.IsNullOrEmpty(newName))
                return;

            // The controller finds the entry by its current display name, which is why oldName is
            // only replaced after this call succeeds.
            _registerController.ChangeLanguage(oldName, newName);

            oldName = newName;
        }

        private void RegisterNavigationItem()
        {
            // Selecting the entry on an ordinary drive ends up in OpenModule with window
            // activation turned on.
            AddDriveNavigationItem("NextGenAp", ref _driveNavItemName, OnNavigationItemSelected);
        }

        /// <summary>
        /// Bluetooth drives get their own registration, whose callback is OpenBluetoothModule
        /// instead of OnNavigationItemSelected. The name is stored in the same field, so later
        /// renames act on the most recently registered name.
        /// </summary>
        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
        {
            var translation = Translate("NextGenAp");
            if (String.IsNullOrEmpty(translation))
                return;

            _registerController.AddItemToBluetoothDrive("NextGenAp", translation, OpenBluetoothModule);

            _driveNavItemName = translation;
        }

        private void OnDriveNotification(object sender, DriveNotificationEventArgs args)
        {
            // Only user lock changes matter here, because protection status and writing lock state
            // are both derived from the user lock state.
            if (!args.Notification.UserLockStateChanged)
                return;

            // Protection is republished first. It logs its own failures, so the writing lock state
            // is still published when it fails.
            PublishProtectionStatus(args.Channel, args.Node);
            PublishWritingLockState(args.Channel, args.Node);
        }

        #endregion

        #endregion

        /// <summary>
        /// Dispatches on the event type. A finished connect marks the view active and announces the
        /// connect or the disconnect. Disconnected saves the main view's file and closes its
        /// window. ConnectStart only republishes the writing lock state.
        /// </summary>
        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs x)
        {
            var view = _adaptiveProgramDictionary.GetView(x.Channel, x.Node);
            if (view != null && x.EventType == ConnectionEventType.ConnectDone)
                view.IsActive = x.IsConnected;

            if (x.IsConnected && x.EventType == ConnectionEventType.ConnectDone)
            {
                // Drive properties, including the engine version, come from the repository's
                // parameter source for this channel and node.
                var driveParameterSource = _paramRepository.Load(x.Channel, x.Node, _frameworkMessageSender);
                uint version = driveParameterSource.DriveProperties.APEngineVersion;

                // Unlike ReadDeviceInfo, an unread lock state is kept as null here, so subscribers
                // can tell a missing value from zero.
                object writingLockState = null;
                int devInfoId = 0;
                _frameworkMessageSender.GetDeviceInfoData(x.Channel, x.Node, DevInfoCode.WriterLockState, ref writingLockState, ref devInfoId);

                Messager.Instance.Publish(new DriveConnectedMessage(x.DriveName, x.Channel, x.Node, version, writingLockState == null ? (uint?)null : Convert.ToUInt32(writingLockState), IsBluetoothConnection) { DriveProperties = driveParameterSource.DriveProperties });
                return;
            }

            if (!x.IsConnected && x.EventType == ConnectionEventType.ConnectDone)
            {
                Messager.Instance.Publish(new DriveDisconnectedMessage(x.Channel, x.Node));
                return;
            }

            if (x.EventType == ConnectionEventType.Disconnected)
            {
                // Only a MainView knows how to save. Other IView implementations skip straight to
                // closing the window.
                var parentView = view as MainView;
                if (parentView != null)
                    parentView.SaveFile();

                var windowManager = _windowManager as WindowManagerViewModel;
                if (windowManager == null)
                    return;

                // The window id is derived from the module name plus the drive name, the same key
                // that CreateView and ActivateWindow use, so this closes the window opened for
                // that drive.
                var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId($"{ModuleName}{x.DriveName}");
                windowManager.CloseWindow(windowId);
                return;
            }

            if (x.EventType == ConnectionEventType.ConnectStart)
                PublishWritingLockState(x.Channel, x.Node);
        }

        /// <summary>
        /// Every drive command handler follows the same pattern: resolve the adaptive program, send
        /// one management command, and publish the response words. If no program can be found,
        /// UnsupportedDriveMessage is published instead.
        /// </summary>
        private void OnRequestEditMode(RequestEditModeMessage args)
        {
            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            // A null payload is passed for this command. GetData turns a null response into null
            // data in the result.
            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_REQUEST_EDIT_MODE, null);

            Messager.Instance.Publish(new RequestEditModeResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so a failure while reading the lock state never
        /// reaches the drive notification handler.
        /// </summary>
        private void PublishProtectionStatus(int channel, int driveNode)
        {
            try
            {
                var protectionStatus = GetProtectionStatus(channel, driveNode);

                var message = new ApProgramProtectionChangedMessage(channel, driveNode, protectionStatus);
                Messager.Instance.Publish(message);
            }
            catch (Exception e)
            {
                var message = GetStringResource(294) + e.ToString() + GetStringResource(320);
                Logger.Instance.Error(e.GetType(), message);
            }
        }

        /// <summary>
        /// Returns without publishing anything when there is no server, no drive or no
        /// accessibility service. Subscribers then keep their last known state.
        /// </summary>
        private void PublishWritingLockState(int channel, int driveNode)
        {
            try
            {
                var server = _frameworkMessageSender;
                if (server == null)
                    return;

                var drive = (IDeviceDrive)server.GetDrive(channel, driveNode);
                if (drive == null)
                    return;

                if (_driveAccessibilityService == null)
                    return;

                var writingLockMessage = new DriveWritingLockMessage(channel, driveNode, _driveAccessibilityService.CanWriteToDrive(drive));
                Messager.Instance.Publish(writingLockMessage);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.GetType(), e.ToString());
            }
        }

        /// <summary>
        /// Returns false when a view already exists for the channel and node. InitializeView relies
        /// on this flag to skip hooking events a second time.
        /// </summary>
        private bool CreateView(string name, int channel, int driveNode)
        {
            if (_adaptiveProgramDictionary.GetView(channel, driveNode) != null)
                return false;

            // The language source directory is set before the view is composed, so the view's
            // localized texts load from the module's directory.
            LocalizationManager.UpdateLanguageSourceDirectory(AssemblyDirectory + GetStringResource(410));

            // Check our assemblyDirecotry for external Add-Ons
            var assemblyDirecotry = AssemblyDirectory + GetStringResource(80);

            // The view comes from MEF. The add-on directory is scanned for files matching
            // *AddOn.dll, and GetExport<IView> requires exactly one matching export. MEF throws
            // when there are none or several.
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new DirectoryCatalog(assemblyDirecotry, "*AddOn.dll"));

            var container = new CompositionContainer(catalog);

            // The window id is computed from the same module-and-name key that ActivateWindow and
            // OnConnectionChanged use.
            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId($"{ModuleName}{name}");

            try
            {
                // Create the view
                _adaptiveProgramDictionary.AddView(channel, driveNode, windowId, container.GetExport<IView>().Value);
            }
            catch (ReflectionTypeLoadException)
            {
                // A type load failure in an add-on is logged and then rethrown, so ShowModule
                // never goes on to initialize a view that was never added.
                _logger.Error(GetStringResource(444), GetType(), GetStringResource(466));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Loads the extension assemblies found in the given directory and its subdirectories.
        /// </summary>
        /// <param name="path"></param>
        private void LoadExtensions(string path)
        {
            // Searches every subdirectory for *Ext.dll and filters the full paths through
            // FileNameComparer before loading them.
            var dlls = new DirectoryInfo(path).GetFiles("*Ext.dll", SearchOption.AllDirectories).Select(x => x.FullName).Distinct(new FileNameComparer()).ToList();
            foreach (string extAssembly in dlls)
            {
                try
                {
                    // Each assembly is loaded separately and its failure is ignored, so one DLL
                    // that cannot load does not stop the others.
                    Assembly.LoadFrom(extAssembly);
                }
                catch
                {
                }
            }

            // Loads, by full name, the assembly that defines System.Windows.Clipboard.
            Assembly.Load(typeof(Clipboard).Assembly.FullName);
        }

        /// <summary>
        /// Raise when the laguage has change to update the title of the NextGenApp module
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The localization manager switches first, so later translation lookups, including the
            // entry rename below, use the new language.
            LocalizationManager.UpdateLanguage(e.Language);
            UpdateDriveNavigationItemName("NextGenAp", ref _driveNavItemName);
        }

        /// <summary>
        /// Raise when the user select the NextGenAp module within the ribbon menu for general drive
        /// </summary>
        /// <param name="args"></param>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        private void OnNavigationItemSelected(string args, int channel, int driveNode)
        {
            // Navigation always asks for the window to be activated, which also brings an already
            // open view to the front.
            OpenModule(args, channel, driveNode, true);
        }

        /// <summary>
        /// Raise when the user select the NextGenAp module within the ribbon menu for general drive using Bluetooth
        /// </summary>
        /// <param name="args"></param>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        private void OpenBluetoothModule(string args, int channel, int driveNode, bool isConnectionInitiator = true)
        {
            // Uses its own dialog ids but the same OS and application version checks as
            // OpenModule.
            if (!IsEnvironmentSupported(GetStringResource(1590), GetStringResource(1666)))
                return;

            // While a Bluetooth drive is active, the module-wide server is replaced by the
            // Bluetooth server. Every later call that goes through _frameworkMessageSender,
            // including those from handlers for other drives, then uses this server.
            if (_bluetoothConnection.ActiveDrive != null)
                _frameworkMessageSender = (IServer)_bluetoothConnection.ServerInstance;

            if (_bluetoothConnection.ActiveDrive == null)
            {
                ShowMessageDialog(DialogType.Error, Translate(GetStringResource(996)), Translate(GetStringResource(1060)), GetStringResource(1666));
                return;
            }

            // Both reads share devInfoId through ref, so the second read starts from whatever the
            // first left in it.
            int devInfoId = 0;
            var apEngineVersion = ReadDeviceInfo(channel, driveNode, DevInfoCode.ApEngineVersion, ref devInfoId);
            var writerLockState = ReadDeviceInfo(channel, driveNode, DevInfoCode.WriterLockState, ref devInfoId);

            // IsApEngineAccessible skips both of its checks on Bluetooth, so on this path it only
            // ever passes.
            if (!IsApEngineAccessible(apEngineVersion, writerLockState, GetStringResource(1742), GetStringResource(1818)))
                return;

            ShowModule(args, channel, driveNode, true, apEngineVersion, writerLockState);
        }

        /// <summary>
        /// Opens the NextGenAp module for the given drive after checking that the drive can be used
        /// </summary>
        /// <param name="args"></param>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        private void OpenModule(string args, int channel, int driveNode, bool isConnectionInitiator = true)
        {
            if (!IsEnvironmentSupported(GetStringResource(742), GetStringResource(920)))
                return;

            // The drive must already be connected on the current server, because the device info
            // reads below go through it.
            if (!_frameworkMessageSender.DriveConnected(channel, driveNode))
            {
                ShowMessageDialog(DialogType.Error, Translate(GetStringResource(996)), Translate(GetStringResource(1060)), GetStringResource(1156));
                return;
            }

            int devInfoId = 0;
            var apEngineVersion = ReadDeviceInfo(channel, driveNode, DevInfoCode.ApEngineVersion, ref devInfoId);
            var writerLockState = ReadDeviceInfo(channel, driveNode, DevInfoCode.WriterLockState, ref devInfoId);

            if (!IsApEngineAccessible(apEngineVersion, writerLockState, GetStringResource(1334), GetStringResource(1514)))
                return;

            ShowModule(args, channel, driveNode, isConnectionInitiator, apEngineVersion, writerLockState);
        }

        private bool IsEnvironmentSupported(string osDialogId, string versionDialogId)
        {
            // A major OS version below 6 is rejected.
            if (Environment.OSVersion.Version.Major < 6)
            {
                ShowMessageDialog(DialogType.Error, Translate(GetStringResource(654)), Translate(GetStringResource(654)), osDialogId);
                return false;
            }

            var appVersion = Helpers.VersionInformation;
            // Only 1.x versions below 1.9 are rejected. For example, 1.8 fails, while 1.9, 2.0 and
            // 0.5 pass.
            if (appVersion.Major == 1 && appVersion.Minor < 9)
            {
                ShowMessageDialog(DialogType.Error, Translate(GetStringResource(654)), Translate(GetStringResource(818)), versionDialogId);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns 0 when the value is null (Convert.ToUInt32 maps null to 0) or cannot be
        /// converted, for example when it is negative or not numeric. Callers therefore read 0 as
        /// missing or unreadable.
        /// </summary>
        private uint ReadDeviceInfo(int channel, int driveNode, DevInfoCode code, ref int devInfoId)
        {
            object value = null;
            _frameworkMessageSender.GetDeviceInfoData(channel, driveNode, code, ref value, ref devInfoId);

            try
            {
                return Convert.ToUInt32(value);
            }
            catch
            {
                return 0u;
            }
        }

        private bool IsApEngineAccessible(uint apEngineVersion, uint writerLockState, string missingVersionDialogId, string unsupportedVersionDialogId)
        {
            // When both values read as 0, nothing useful came back from the drive, so the
            // missing-version dialog is shown rather than the unsupported-version one.
            if (!IsBluetoothConnection && writerLockState == 0u && apEngineVersion == 0u)
            {
                ShowMessageDialog(DialogType.Error, Translate(GetStringResource(654)), Translate(GetStringResource(1232)), missingVersionDialogId);
                return false;
            }

            // The version must be in the supported list. The warning shows the major and minor
            // parts that BinaryHelper extracts from the packed value.
            if (!IsBluetoothConnection && !BinaryHelper.IsVersionSupported(Dravevio.NextGenAP.Controls.Models.Constants.SupportedApEngineVersions, apEngineVersion))
            {
                var message = string.Format(Translate(GetStringResource(1410)), BinaryHelper.GetMajor(apEngineVersion), BinaryHelper.GetMinor(apEngineVersion));
                ShowMessageDialog(DialogType.Warning, Translate(GetStringResource(996)), message, unsupportedVersionDialogId);
                return false;
            }

            return true;
        }

        private void ShowModule(string args, int channel, int driveNode, bool activateWindow, uint apEngineVersion, uint writerLockState)
        {
            // On Bluetooth the lock state that was read is replaced by a fixed constant before it
            // is published.
            if (IsBluetoothConnection)
                writerLockState = 16777216u;

            // When a view already exists, it is at most brought to the front. No
            // DriveConnectedMessage is sent again in this case.
            if (_adaptiveProgramDictionary.GetView(channel, driveNode) != null)
            {
                if (activateWindow)
                    ActivateWindow(args, channel, driveNode);
                return;
            }

            var viewCreated = CreateView(args, channel, driveNode);
            InitializeView(channel, driveNode, viewCreated);

            // Handlers are subscribed only once for the whole module. Every handler takes channel
            // and node from the message, so one subscription serves all drive views.
            if (!_isSubscribed)
                SubscribeMessages();

            if (activateWindow)
                ActivateWindow(args, channel, driveNode);

            var driveParameterSource = _paramRepository.Load(channel, driveNode, _frameworkMessageSender);
            // The drive properties in the message come from the repository's parameter source, the
            // same source that OnConnectionChanged uses on reconnect.
            Messager.Instance.Publish(new DriveConnectedMessage(args, channel, driveNode, apEngineVersion, writerLockState, IsBluetoothConnection) { DriveProperties = driveParameterSource.DriveProperties });
        }

        private void SubscribeMessages()
        {
            Messager.Instance.Subscribe<BlockDefinitionFileReadingRequestMessage>(OnBlockDefinitionFileReadingRequest);
            Messager.Instance.Subscribe<UnlockPasswordMessage>(OnUnlockPassword);
            Messager.Instance.Subscribe<ProgramFileReadingRequestMessage>(OnProgramFileReadingRequest);
            Messager.Instance.Subscribe<ProgramFileWritingRequestMessage>(OnProgramFileWritingRequest);
            Messager.Instance.Subscribe<EngineStatusMessage>(OnEngineStatusRequest);
            Messager.Instance.Subscribe<RequestEditModeMessage>(OnRequestEditMode);
            Messager.Instance.Subscribe<EndEditModeMessage>(OnEndEditModeRequest);
            Messager.Instance.Subscribe<RequestRunningModeMessage>(OnRequestRunningMode);
            Messager.Instance.Subscribe<EraseProgramMessage>(OnEraseProgramRequest);
            Messager.Instance.Subscribe<BlockIoValueRequestMessage>(OnBlockIoValueRequest);
            Messager.Instance.Subscribe<ActiveSequenceStateRequestMessage>(OnActiveSequenceStateRequest);
            Messager.Instance.Subscribe<ParameterSelectionWindowRequestMessage>(OnParameterSelectionWindowRequest);

            // Setting the flag after the subscriptions keeps a second ShowModule from registering
            // every handler twice.
            _isSubscribed = true;
        }

        private void ShowMessageDialog(DialogType dialogType, string title, string message, string dialogId)
        {
            // The message body starts with a blank line and ends with a newline.
            var content = new StringBuilder(Environment.NewLine);
            content.AppendLine(message);

            // dialogId must be a GUID string, because new Guid throws on any other format.
            _dialogService.ShowDialog(dialogType, new DialogConfiguration(content.ToString(), title, new Guid(dialogId), MessageBoxButton.OK, null, null, ContentDisplayMethod.Default, null, null, null), null, null);
        }

        private void ActivateWindow(string driveName, int channel, int driveNode)
        {
            // The window title is the translated module name followed by a suffix that embeds
            // channel and node between resource strings.
            var suffix = string.Concat(GetStringResource(1952), channel.ToString(), GetStringResource(1960), driveNode.ToString(), GetStringResource(1968));
            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId($"{ModuleName}{driveName}");
            var windowName = Translate("NextGenAp") + suffix;
            var view = _adaptiveProgramDictionary.GetView(channel, driveNode);

            // The state and view lambdas are evaluated later by the window manager. The view is
            // captured now, and the state is serialized from channel and node.
            _windowManager.Activate(windowId, windowName, ModuleName, () => SerializedStateValue(channel, driveNode), () => view, OnWindowClosed, null);
        }

        /// <summary>
        /// Reverses what InitializeView hooked. Each service is checked for null, so closing still
        /// works when parts of the module were never set up.
        /// </summary>
        private void OnWindowClosed(Guid windowId)
        {
            if (_adaptiveProgramDictionary == null)
                return;

            // The drive item is looked up by window id. Windows that this dictionary does not know
            // are ignored.
            var driveItem = _adaptiveProgramDictionary.GetDriveItem(windowId);
            if (driveItem == null)
                return;

            if (_paramRepository != null)
            {
                var driveParameterSource = _paramRepository.Load(driveItem.Channel, driveItem.DriveNode, _frameworkMessageSender);
                if (driveParameterSource != null)
                    driveParameterSource.ConnectionChanged -= OnConnectionChanged;
            }

            // The view is unhooked before RemoveView, because GetView can only find it while the
            // dictionary entry still exists.
            var view = _adaptiveProgramDictionary.GetView(driveItem.Channel, driveItem.DriveNode);
            if (view != null)
                view.ActivityChanged -= OnViewActivityChanged;

            if (_frameworkMessageSender != null)
            {
                var drive = (IDeviceDrive)_frameworkMessageSender.GetDrive(driveItem.Channel, driveItem.DriveNode);
                if (drive != null)
                    drive.Notification -= OnDriveNotification;
            }

            _adaptiveProgramDictionary.RemoveView(windowId);
        }

        private void OnParameterSelectionWindowRequest(ParameterSelectionWindowRequestMessage args)
        {
            var viewModel = _unityContainer.Resolve<DriveParameterSelectionViewModel>();
            if (viewModel == null)
                return;

            var drive = (IUiDrive)_driveService.GetDrive(args.Channel, args.DriveNode);
            List<DriveParameterType> blacklist = null;

            viewModel.BitSelectionVisibility = args.BitVisible;

            // Despite the name, the list handed to the dialog is every parameter type except the
            // wanted one. For a bool request, every type except Bool is excluded, so only Bool
            // parameters stay selectable.
            if (args.IsFilteringOn)
            {
                if (args.Type == typeof(bool))
                    blacklist = GetAllDriveParameterTypes(new List<DriveParameterType> { DriveParameterType.Bool });
                else
                    blacklist = GetAllDriveParameterTypes(new List<DriveParameterType> { DriveParameterType.Value });
            }

            int? paramId = null;
            // paramId is filled by the dialog through ref and forwarded unchanged in the success
            // message.
            var param = viewModel.ShowSingleParameterSelectionDialog(Helpers.MainWindow, ref paramId, drive, blacklist, false, null, args.CurrentAddress) as ParameterDTO;

            // A cancelled dialog still publishes a reply with null, 0 and Undefined, so the
            // requester is not left waiting. The same empty reply is sent on each failure after
            // this point.
            if (param == null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(args.Channel, args.DriveNode, null, 0, DriveParameterType.Undefined));
                return;
            }

            var deviceDrive = (IDeviceDrive)_frameworkMessageSender.GetDrive(args.Channel, args.DriveNode);
            if (deviceDrive == null || deviceDrive.GetParameterSource() == null)
            {
                Logger.Instance.Error("Loading parameter source for select parameter not possible");
                Messager.Instance.Publish(new DriveParameterSelectedMessage(args.Channel, args.DriveNode, null, 0, DriveParameterType.Undefined));
                return;
            }

            var parameterViewModel = deviceDrive.GetParameterSource().GetParameterViewModel(param.Group, param.Index);
            if (parameterViewModel == null || parameterViewModel.Parameter == null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(args.Channel, args.DriveNode, null, 0, DriveParameterType.Undefined));
                return;
            }

            // The published type comes from the drive's own parameter view model, not from the DTO
            // the dialog returned.
            Messager.Instance.Publish(new DriveParameterSelectedMessage(args.Channel, args.DriveNode, param, paramId, parameterViewModel.Parameter.Type));
        }

        private void OnEndEditModeRequest(EndEditModeMessage args)
        {
            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            // Unlike the other commands, exiting edit mode sends a one-word payload whose value is
            // 0.
            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_EXIT, new ushort[1]);

            Messager.Instance.Publish(new EndEditModeResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        private void OnEngineStatusRequest(EngineStatusMessage args)
        {
            // A drive whose engine protection lock is set is answered with fixed status words and
            // is never contacted.
            if (GetProtectionStatus(args.Channel, args.DriveNode) == ApProgramProtectionStatus.ProtectedReadOnly)
            {
                Messager.Instance.Publish(new EngineStatusResultMessage(args.Channel, args.DriveNode, new List<ushort>() { 0x10, 0x00 }));
                return;
            }

            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_GET_CURRENT_MODE, null);

            Messager.Instance.Publish(new EngineStatusResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        private void OnRequestRunningMode(RequestRunningModeMessage args)
        {
            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_REQUEST_RUNNING, null);

            Messager.Instance.Publish(new RequestRunningModeResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        private void OnUnlockPassword(UnlockPasswordMessage args)
        {
            AdaptiveProgram program = null;
            try
            {
                // A failed program lookup is logged and then treated like a missing program, so
                // the requester still receives UnsupportedDriveMessage.
                program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            }
            catch (Exception e)
            {
                var message = (string)LocalizationManager.Instance[this, GetStringResource(1974)];
                Logger.Instance.Error(e.GetType(), message);
            }

            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            try
            {
                // If the command or the publish throws, the error is only logged, and no
                // UnlockPasswordResultMessage is sent.
                var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_UNLOCK_PASSWORD_PROTECTION, null);
                Messager.Instance.Publish(new UnlockPasswordResultMessage(args.Channel, args.DriveNode, GetData(resp)));
            }
            catch (Exception e)
            {
                var message = (string)LocalizationManager.Instance[this, GetStringResource(2018)];
                Logger.Instance.Error(e.GetType(), message);
            }
        }

        private void OnProgramFileReadingRequest(ProgramFileReadingRequestMessage args)
        {
            // A read-only protected drive gets result code 8 with no data and no file read.
            if (GetProtectionStatus(args.Channel, args.DriveNode) == ApProgramProtectionStatus.ProtectedReadOnly)
            {
                Messager.Instance.Publish(new ProgramFileReadMessage(args.Channel, args.DriveNode, 8, null));
                return;
            }

            if (GetAdapProgOrWrongVersion(args.Channel, args.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            byte[] rawdata = null;
            // ReadFile fills rawdata through ref. Its result code is forwarded as is, together
            // with whatever data was read.
            var result = _frameworkMessageSender.ReadFile(args.Channel, args.DriveNode, args.DriveId, args.ApFileId, ref rawdata);

            Messager.Instance.Publish(new ProgramFileReadMessage(args.Channel, args.DriveNode, result, rawdata));
        }

        private void OnProgramFileWritingRequest(ProgramFileWritingRequestMessage args)
        {
            if (GetAdapProgOrWrongVersion(args.Channel, args.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            // The write has no protection check, unlike reading. It passes 0 as the third
            // argument, and the result code goes back in ProgramFileWrittenMessage.
            var result = _frameworkMessageSender.WriteFile(args.Channel, args.DriveNode, 0, args.DriveId, args.ApFileId, args.Data);

            Messager.Instance.Publish(new ProgramFileWrittenMessage(args.Channel, args.DriveNode, result));
        }

        private void OnBlockDefinitionFileReadingRequest(BlockDefinitionFileReadingRequestMessage args)
        {
            if (GetAdapProgOrWrongVersion(args.Channel, args.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            // Form data for this module is published with a null payload before the block
            // definition file is read.
            _formDataPublisher.PublishFormData(ModuleName, null);

            byte[] rawdata = null;
            var result = _frameworkMessageSender.ReadFile(args.Channel, args.DriveNode, args.DriveId, args.ApBlockFileId, ref rawdata);

            Messager.Instance.Publish(new BlockDefinitionFileReadMessage(args.Channel, args.DriveNode, result, rawdata));
        }

        private void OnEraseProgramRequest(EraseProgramMessage args)
        {
            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_CONFIG_ERASE, null);

            Messager.Instance.Publish(new EraseProgramResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        private void OnActiveSequenceStateRequest(ActiveSequenceStateRequestMessage args)
        {
            var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
            if (program == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                return;
            }

            // Inactive or missing views get no reply at all, not even UnsupportedDriveMessage.
            var view = _adaptiveProgramDictionary.GetView(args.Channel, args.DriveNode);
            if (view == null || !view.IsActive)
                return;

            var resp = program.WriteCommand(AdaptiveManagementCommands.ACCESS_MODE_GET_SEQUENCE, null);

            Messager.Instance.Publish(new ActiveSequenceStateResultMessage(args.Channel, args.DriveNode, GetData(resp)));
        }

        private void OnBlockIoValueRequest(BlockIoValueRequestMessage args)
        {
            // The pin reads run on a thread-pool thread, so the result is published from that
            // thread, not from the caller's.
            Task.Run(() =>
            {
                var program = GetAdapProgOrWrongVersion(args.Channel, args.DriveNode);
                if (program == null)
                {
                    Messager.Instance.Publish(new UnsupportedDriveMessage(args.Channel, args.DriveNode));
                    return;
                }

                var view = _adaptiveProgramDictionary.GetView(args.Channel, args.DriveNode);
                if (view == null || !view.IsActive)
                    return;

                var values = new Dictionary<uint, List<double?>>();
                foreach (var item in args.BlockIds)
                {
                    // IsActive is checked again before each block so a view that goes inactive
                    // stops the polling; nothing is published after an early stop.
                    if (!view.IsActive)
                        return;

                    var pins = program.AdaptiveBlockConnections((AdaptivePinType)args.PinType, item);
                    var retValues = GetValues(pins);
                    // Dictionary.Add throws on a repeated block id, which ends the task without a
                    // result message.
                    values.Add(item, retValues);
                }

                Messager.Instance.Publish(new BlockIoValueResultMessage(args.Channel, args.DriveNode, args.PinType, args.BlockIds, values));
            });
        }

        /// <summary>
        /// Checks the current protection status of the drive on the given channel and node.
        /// </summary>
        /// <returns>Protection status of the drive</returns>
        private ApProgramProtectionStatus GetProtectionStatus(int channel, int driveNode)
        {
            var deviceDrive = (IDeviceDrive)_frameworkMessageSender.GetDrive(channel, driveNode);
            // Only the EngineProtection user lock bit matters. A missing drive or any other lock
            // state yields NotEnabled.
            return deviceDrive != null && _userLockManager.GetUserLockState(deviceDrive, UserLockBits.EngineProtection) == UserLockState.Locked
                ? ApProgramProtectionStatus.ProtectedReadOnly
                : ApProgramProtectionStatus.NotEnabled;
        }

        private AdaptiveProgram GetAdapProgOrWrongVersion(int channel, int driveNode)
        {
            var deviceDrive = (IDeviceDrive)_frameworkMessageSender.GetDrive(channel, driveNode);
            if (deviceDrive == null)
                return null;

            // Callers treat a null result, whether from a missing drive or from the drive itself,
            // as an unsupported drive.
            return deviceDrive.GetAdaptiveProgram();
        }

        private List<DriveParameterType> GetAllDriveParameterTypes(List<DriveParameterType> blacklist)
        {
            var allValues = new List<DriveParameterType>();

            // Returns the complement of the given list in enum declaration order. For example,
            // {Bool} gives every other DriveParameterType.
            foreach (var parameterType in Enum.GetValues(typeof(DriveParameterType)).Cast<DriveParameterType>())
            {
                if (!blacklist.Contains(parameterType))
                {
                    allValues.Add(parameterType);
                }
            }

            return allValues;
        }

        /// <summary>
        /// A null response becomes null data, which the result messages carry unchanged.
        /// </summary>
        private List<ushort> GetData(AdaptiveManagementResp resp) => resp?.Data;

        /// <summary>
        /// Converts the values of the given pins to numbers, applying the display format of raw values
        /// </summary>
        /// <param name="pins"></param>
        /// <returns></returns>
        private List<double?> GetValues(IEnumerable<AdaptivePin> pins)
        {
            // A null pin list gives a null value list rather than an empty one.
            if (pins == null)
                return null;

            var values = new List<double?>();
            foreach (var pin in pins)
            {
                // A pin that already has a numeric Value is taken as is. Only raw values are
                // formatted.
                if (pin.Value != null)
                {
                    values.Add(pin.Value);
                    continue;
                }

                var valueName = pin.RawValue.ToString(System.Globalization.CultureInfo.CurrentUICulture);

                // DisplayFormat is the number of decimal places. For example, RawValue 1234 with
                // DisplayFormat 2 becomes "12.34", which parses to 12.34.
                if (pin.DisplayFormat > 0)
                {
                    var negativeSign = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NegativeSign;
                    // The sign is removed before padding so the zeros go between the sign and the
                    // digits, and it is put back afterwards.
                    var isNegative = valueName.StartsWith(negativeSign, StringComparison.Ordinal);
                    if (isNegative)
                        valueName = valueName.Substring(negativeSign.Length);

                    var index = valueName.Length - pin.DisplayFormat;
                    // Zeros are added in front until exactly one digit stays before the separator.
                    // For example, -5 with DisplayFormat 3 becomes "5", then "0005" with index 1,
                    // then "0.005", and finally -0.005.
                    for (; index < 1; ++index)
                        valueName = "0" + valueName;

                    valueName = valueName.Insert(index, System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

                    if (isNegative)
                        valueName = negativeSign + valueName;
                }

                // Parsing uses the same UI culture that produced the separator. Text that cannot
                // be parsed adds null, so the list keeps one entry per pin.
                if (double.TryParse(valueName, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out var result))
                    values.Add(result);
                else
                    values.Add(null);
            }

            return values;
        }

        private void InitializeView(int channel, int driveNode, bool viewCreated)
        {
            // Events are hooked only for a new view. Removing each handler before adding it keeps
            // a single registration per drive even if this runs again.
            if (viewCreated)
            {
                var driveParameterSource = _paramRepository.Load(channel, driveNode, _frameworkMessageSender);
                driveParameterSource.ConnectionChanged -= OnConnectionChanged;
                driveParameterSource.ConnectionChanged += OnConnectionChanged;

                var drive = (IDeviceDrive)_frameworkMessageSender.GetDrive(channel, driveNode);
                drive.Notification -= OnDriveNotification;
                drive.Notification += OnDriveNotification;

                PublishWritingLockState(channel, driveNode);
            }

            var title = Translate(GetStringResource(1894));
            // A hidden progress dialog is open while the view is set up, and it is closed
            // afterwards.
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(title, Visibility.Hidden, false);

            // This relies on CreateView having stored a view for this channel and node, because
            // ShowModule only gets here when no view existed before.
            var view = _adaptiveProgramDictionary.GetView(channel, driveNode);
            view.IsActive = true;
            view.ModuleName = ModuleName;
            view.ReconnectDataSource = OnReconnectDataSource;
            view.Dispose = () => null;
            view.ActivityChanged += OnViewActivityChanged;

            FactoryInstanceContainer.ProgressDialog.Close();
        }

        private void OnViewActivityChanged(object sender, ContentActiveEventArgs e)
        {
        }

        #region overrides
        public override void Initialize()
        {
            // The navigation entry is registered first, then the Bluetooth listener is added, and
            // the extension assemblies load last, from the add-on path fragment under the module
            // directory.
            RegisterNavigationItem();

            _eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);

            var extensionDirectory = AssemblyDirectory + GetStringResource(80);
            LoadExtensions(extensionDirectory);
        }
        #endregion

        private object CreateDataSource()
        {
            return null;
        }

        private object OnReconnectDataSource()
        {
            // This is the reconnect callback handed to each view, and it returns what
            // CreateDataSource yields.
            return CreateDataSource();
        }

        private static string Translate(string key)
        {
            return FactoryInstanceContainer.Localization.GetTranslation(key);
        }

        /// <summary>
        /// Looks up a string resource by integer id. The module uses these strings for dialog ids,
        /// log text, title fragments and path fragments.
        /// </summary>
        private static string GetStringResource(int id)
        {
            return (string)ResourceStrings.BGY1Lys3XZ2gYwFK3G.if3Vv9WSgt(id);
        }

        /// <summary>
        /// The window state consists only of channel and node. The window manager asks for it
        /// through the lambda passed in ActivateWindow.
        /// </summary>
        public string SerializedStateValue(int channel, int driveNode)
        {
            var driveState = new NextGenApViewModule();
            driveState.DriveChannel = channel;
            driveState.DriveNode = driveNode;

            return ClassSerializer.Serialize(driveState);
        }
    }
}
