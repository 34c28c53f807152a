/*
 * Hosts the drive-side half of the adaptive program editor: it adds a navigation entry to every
 * drive, builds one editor view per channel and node from plug-in libraries, and answers the
 * editor's requests that arrive over the shared Messager. PrepareDriveView gates view creation on
 * operating system, tool and engine versions. It then wires connection and notification handlers
 * and registers the request handlers once for all drives. Each handler looks up the drive's
 * adaptive program through _server and publishes a result message carrying the same channel and
 * node. When a drive's window closes, OnWindowClosed detaches the handlers and removes the view
 * from _viewDictionary.
 */
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Interfaces;
using Dravevio.NextGenAP.Core.Messages;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.NextGenAP.Utils.Factory;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.WindowManager;
using Core.UserControls.Dialogs;
using Core.Utils;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Dravevio.NextGenAP.Core.Infrastructure;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    [Module(ModuleName = "NextGenAp")]
    public partial class NextGenApModule : global::Core.Lib.BaseClass.ModuleBase
    {
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a URI, so its path is unescaped before taking the directory; a
                // folder name containing a space reaches the path as "%20" until
                // UnescapeDataString decodes it.
                var uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Reads the shared InstanceContainer on every access, so each check sees the connection
        /// option in force at that moment rather than one captured at start-up.
        /// </summary>
        private bool IsTcpIpConnection => InstanceContainer.ConnectionOptions == ConnectionEnum.TCPIP;

        /// <summary>
        /// Standard initialization for modules.
        /// </summary>
        public override void Initialize()
        {
            // The navigation item is registered before the plug-in libraries are loaded; loading
            // does not depend on it.
            RegisterNavigationItem();

            // The library folder is formed by plain string concatenation of the assembly directory
            // and Constants.RequiredTCPLibs; CreateAndSetView builds the same path for its
            // catalog.
            var dllPath = AssemblyDirectory + Constants.RequiredTCPLibs;
            ReloadLibraries(dllPath);
        }

        /// <summary>
        /// Instanciates a new viewmodel and uses the drive and channel id's as serialized state value.
        /// </summary>
        public string SerializedStateValue(int channel, int driveNode)
        {
            // The result is the window's saved state; OpenUserModuleWindow hands this method to
            // the window manager as a callback, so the state always reflects the channel and node
            // the window was opened for.
            return ClassSerializer.Serialize(new NextGenApViewModule
            {
                DriveChannel = channel,
                DriveNode = driveNode
            });
        }

        protected void AddDriveNavigationItem(string translationId, ref string itemName, Action<string, int, int> callback)
        {
            // When the translation is missing or empty, nothing is registered and itemName keeps
            // its previous value.
            var translation = _localizationService.GetTranslation(translationId);

            if (string.IsNullOrEmpty(translation)) return;

            _driveNavigationCallback.AddItemAndRegisterActionToAllDrives(translationId, translation, callback);

            // The visible name is written back through ref so that a later
            // UpdateDriveNavigationItemName call can find the entry by its current text.
            itemName = translation;
        }

        protected void UpdateDriveNavigationItemName(string translationId, ref string oldName)
        {
            // An empty translation leaves both the navigation entry and oldName unchanged, so a
            // language without this key keeps the previous label.
            var newValue = _localizationService.GetTranslation(translationId);

            if (string.IsNullOrEmpty(newValue)) return;

            // The entry is located by its old visible text, which is why oldName must hold exactly
            // what was last registered.
            _driveNavigationCallback.ChangeLanguage(oldName, newValue);

            oldName = newValue;
        }

        private void GetActiveSequenceState(ActiveSequenceStateRequestMessage message)
        {
            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            // Requests for a drive without an adaptive program are answered with
            // UnsupportedDriveMessage instead of a result.
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var view = _viewDictionary.GetView(message.Channel, message.DriveNode);

            // With no view, or an inactive one (for example after a disconnect set IsActive to
            // false), the request is dropped and no result message is published.
            if (view is null) return;

            if (!view.IsActive) return;

            // The drive's reply words are forwarded unchanged; a null reply becomes null data.
            AdaptiveManagementResp result = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.GetActiveSequenceIndex);

            Messager.Instance.Publish(new ActiveSequenceStateResultMessage(message.Channel, message.DriveNode, TransformToMessageResultData(result)));
        }

        private void ReadBlockDefinitionFile(BlockDefinitionFileReadingRequestMessage message)
        {
            int result = 0;
            byte[] binaryData = null;

            if (GetAdaptiveProgram(message.Channel, message.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Publishes empty form data for this module before the file read starts.
            _formDataPublisher.PublishFormData(ModuleName, null);

            // ReadFile fills binaryData through ref and returns a status code; both are forwarded
            // as they come, even when the status reports a failure.
            result = _server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApBlockFileId,
                ref binaryData);

            Messager.Instance.Publish(new BlockDefinitionFileReadMessage(message.Channel, message.DriveNode, result,
                binaryData));
        }

        private void GetBlockIoValue(BlockIoValueRequestMessage message)
        {
            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var view = _viewDictionary.GetView(message.Channel, message.DriveNode);

            // Like GetActiveSequenceState, an absent or inactive view means the request is
            // silently dropped.
            if (view is null) return;

            if (!view.IsActive) return;

            var ioValues = new Dictionary<uint, List<double?>>();
            var blockIds = message.BlockIds;

            for (var i = 0; i < blockIds.Length; i++)
            {
                var blockId = blockIds[i];

                // Activity is checked again for every block, so a disconnect during the loop
                // abandons the whole request and no partial result is published.
                if (!view.IsActive) return;

                // PinType arrives as a number and is cast straight to AdaptivePinType.
                var pins = adaptiveProgram.AdaptiveBlockConnections((AdaptivePinType)message.PinType, blockId);
                var values = PinsToIoValues(pins);

                // A block id that appears twice in BlockIds makes Dictionary.Add throw
                // ArgumentException.
                ioValues.Add(blockId, values);
            }

            Messager.Instance.Publish(new BlockIoValueResultMessage(message.Channel, message.DriveNode, message.PinType, message.BlockIds, ioValues));
        }

        private ApProgramProtectionStatus GetProtectionStatus(int channel, int driveNode)
        {
            // A drive that is not found reports Unlocked.
            var drive = _server.GetDrive(channel, driveNode);

            if (drive == null) return ApProgramProtectionStatus.Unlocked;

            // Only the Programmed lock bit is queried.
            var userLockingState = _userLockStateManager.GetUserLockState(drive, UserLockBits.Programmed);

            return userLockingState == UserLockState.Unlocked
                ? ApProgramProtectionStatus.Locked
                : ApProgramProtectionStatus.Unlocked;
        }

        private void OnWindowClosed(Guid windowGuid)
        {
            // Each dependency is null-checked on its own, so a partly initialized module still
            // removes what it can.
            if (_viewDictionary == null) return;

            var driveItem = _viewDictionary.GetDriveItem(windowGuid);

            if (driveItem == null) return;

            if (_repository != null)
            {
                // Detaches the handlers in the reverse of InitializeView: first the repository
                // connection event, then the view's activity event, then the drive notification.
                var parameterSource = _repository.Load(driveItem.Channel, driveItem.Node);

                if (parameterSource != null)
                    parameterSource.ConnectionChanged -= OnConnectionChanged;
            }

            var view = _viewDictionary.GetView(driveItem.Channel, driveItem.Node);

            if (view != null)
                view.ActivityChanged -= ViewModel_ActivityChanged;

            if (_server != null)
            {
                var drive = _server.GetDrive(driveItem.Channel, driveItem.Node);

                if (drive != null)
                    drive.Notification -= ViewModel_Notification;
            }

            // The view is removed last, so the earlier lookups by channel and node still find it.
            _viewDictionary.RemoveView(windowGuid);
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            var view = _viewDictionary.GetView(e.Channel, e.Node);

            // IsActive follows the connection state; handlers such as GetBlockIoValue stop
            // answering while it is false.
            if (view != null && e.EventType == ConnectionEventType.ConnectionStateChanged)
                view.IsActive = e.IsConnected;

            if (e.IsConnected && e.EventType == ConnectionEventType.ConnectionStateChanged)
            {
                var parameterSource = _repository.Load(e.Channel, e.Node);
                // Assumes the repository returns a parameter source for a drive that has just
                // connected; a null here throws.
                var apEngineVersion = parameterSource.DriveProperties.APEngineVersion;

                object libraryVersion = null;
                int dataSize = 0;
                // The library version arrives as an object; if the drive supplies none, the
                // published message carries null rather than zero.
                _server.GetDeviceInfoData(e.Channel, e.Node, DevInfoCode.APLibraryVersion, ref libraryVersion, ref dataSize);

                var connectedMessage = new DriveConnectedMessage(e.DriveName, e.Channel, e.Node, apEngineVersion,
                    libraryVersion == null ? (uint?)null : Convert.ToUInt32(libraryVersion), IsTcpIpConnection)
                {
                    DriveProperties = parameterSource.DriveProperties
                };
                Messager.Instance.Publish(connectedMessage);
                return;
            }

            if (!e.IsConnected && e.EventType == ConnectionEventType.ConnectionStateChanged)
            {
                Messager.Instance.Publish(new DriveDisconnectedMessage(e.Channel, e.Node));
                return;
            }

            if (e.EventType == ConnectionEventType.DriveRemoved)
            {
                // On removal the editor's file is saved first, but only when the view is a
                // MainView.
                var mainView = view as MainView;

                if (mainView != null)
                    mainView.SaveFile();

                var windowManager = _windowManager as WindowManagerViewModel;

                if (windowManager == null) return;

                // The window id is derived from ModuleName plus the drive name, the same form
                // OpenUserModuleWindow uses, so the window is found only when that name matches
                // the one it was opened with.
                var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + e.DriveName);
                windowManager.CloseWindow(windowId);
                return;
            }

            // An access level change can change whether the drive may be written, so the writing
            // lock is published again.
            if (e.EventType == ConnectionEventType.AccessLevelChanged)
                PublishDriveWritingLock(e.Channel, e.Node);
        }

        private void UpdateProtectionFlag(int channel, int driveNode)
        {
            // Errors are logged rather than thrown so that a failed status query does not escape
            // the drive's notification event.
            try
            {
                var protectionStatus = GetProtectionStatus(channel, driveNode);

                Messager.Instance.Publish(new ApProgramProtectionChangedMessage(channel, driveNode, protectionStatus));
            }
            catch (Exception ex)
            {
                var message = "Exception in NextGenApModule: " + ex + ".";
                Logger.Instance.Error(ex.GetType(), message);
            }
        }

        private void ViewModel_Notification(object sender, DriveNotificationEventArgs e)
        {
            // Only user lock changes matter here; protection and write permission are both
            // republished because a lock change can affect either one.
            if (e.Notification.UserLockStateChanged)
            {
                UpdateProtectionFlag(e.Channel, e.Node);
                PublishDriveWritingLock(e.Channel, e.Node);
            }
        }

        private void PublishDriveWritingLock(int channel, int driveNode)
        {
            try
            {
                // Returns without publishing when the server, the drive or the accessibility
                // service is missing.
                var drive = _server?.GetDrive(channel, driveNode);

                if (drive == null) return;

                if (_driveAccessibilityService == null) return;

                var eventArgs = new DriveWritingLockMessage(channel, driveNode, _driveAccessibilityService.CanWriteToDrive(drive));

                Messager.Instance.Publish(eventArgs);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a caller such as InitializeView
                // continues.
                Logger.Instance.Error(ex.GetType(), ex.ToString());
            }
        }

        private bool CreateAndSetView(string moduleName, int channel, int node)
        {
            // Returns false, creating nothing, when a view already exists for this channel and
            // node.
            if (_viewDictionary.GetView(channel, node) != null)
                return false;

            // The language files are taken from the same plug-in folder as the libraries before
            // the view is composed.
            LocalizationManager.UpdateLanguageSourceDirectory(AssemblyDirectory + Constants.RequiredTCPLibs);

            var dllDirPath = AssemblyDirectory + Constants.RequiredTCPLibs;

            // A MEF container over every DLL directly in the plug-in folder supplies the view;
            // GetExport throws when no export, or more than one, matches IView.
            var container = new CompositionContainer(new AggregateCatalog
            {
                Catalogs = { new DirectoryCatalog(dllDirPath, "*.dll") }
            });

            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + moduleName);

            try
            {
                // The window id is stored with the view so that OnWindowClosed can map a closing
                // window back to its channel and node.
                _viewDictionary.AddView(channel, node, windowId, container.GetExport<IView>().Value);
            }
            catch (ReflectionTypeLoadException)
            {
                // A type that fails to load is logged with a hint about the plug-in folder and
                // then rethrown to the caller.
                _logger.Error("To resolve this TCPIP exception, try adding the library containing the failing type to the TCP-IP dll path folder.", GetType(), "The error occured: ");
                throw;
            }

            return true;
        }

        private void ReloadLibraries(string directoryPath)
        {
            //Load other libraries
            var dllFileNames = new DirectoryInfo(directoryPath).GetFiles("*.dll", SearchOption.AllDirectories).Select(file => file.FullName).Distinct(new FileNameComparer()).ToList();

            foreach (var file in dllFileNames)
            {
                try
                {
                    // Each file is loaded on its own and any failure is ignored, so one bad file
                    // does not stop the rest.
                    Assembly.LoadFrom(file);
                }
                catch
                {
                }
            }

            // Finally loads the assembly that contains the WPF Clipboard type, by its full name.
            Assembly.Load(typeof(Clipboard).Assembly.FullName);
        }

        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The language is switched before the navigation label is renamed, so the lookup uses
            // the new language.
            LocalizationManager.UpdateLanguage(e.Language);
            UpdateDriveNavigationItemName(ResourceKeyContract.AP_PROGRAM, ref _apProgramName);
        }

        private void SetView(string moduleName, int channel, int driveNode)
        {
            // Matches the Action<string, int, int> signature the navigation callback expects and
            // always shows the window.
            PrepareDriveView(moduleName, channel, driveNode, true);
        }

        private void PrepareDriveView(string moduleName, int channel, int driveNode, bool showWindow)
        {
            // Operating systems with a major version below 6 only get an information box, and no
            // view is built.
            if (Environment.OSVersion.Version.Major < 6)
            {
                MessageBox.Show(FactoryInstanceContainer.Localization.GetTranslation("AP_INFORMATION"),
                    FactoryInstanceContainer.Localization.GetTranslation("AP_INFORMATION"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var versionInformation = Helpers.VersionInformation;

            // Tool versions from 1.0 to 1.8 are refused; for example 1.8 stops here while 1.9 and
            // 2.x continue.
            if (versionInformation.Major == 1 && versionInformation.Minor < 9)
            {
                MessageBox.Show(FactoryInstanceContainer.Localization.GetTranslation("AP_TOOL_VERSION_NOT_SUPPORTED"),
                    FactoryInstanceContainer.Localization.GetTranslation("AP_INFORMATION"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The drive must be connected before any device data is read.
            if (!_server.DriveConnected(channel, driveNode))
            {
                MessageBox.Show(FactoryInstanceContainer.Localization.GetTranslation("AP_DRIVE_NOT_CONNECTED"),
                    FactoryInstanceContainer.Localization.GetTranslation("AP_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            object engineVersionValue = null;
            object libraryVersionValue = null;
            int dataSize = 0;
            uint apEngineVersion;
            uint libraryVersion;

            // The same dataSize variable receives the size from both device-info reads.
            _server.GetDeviceInfoData(channel, driveNode, DevInfoCode.APEngineVersion, ref engineVersionValue, ref dataSize);

            try
            {
                // A value that cannot be converted falls back to 0, which the check below treats
                // as missing.
                apEngineVersion = Convert.ToUInt32(engineVersionValue);
            }
            catch
            {
                apEngineVersion = 0u;
            }

            _server.GetDeviceInfoData(channel, driveNode, DevInfoCode.APLibraryVersion, ref libraryVersionValue, ref dataSize);

            try
            {
                libraryVersion = Convert.ToUInt32(libraryVersionValue);
            }
            catch
            {
                libraryVersion = 0u;
            }

            // Only for non-TCP/IP connections: when both versions read as 0, the drive is treated
            // as having no engine.
            if (!IsTcpIpConnection && libraryVersion == 0u && apEngineVersion == 0u)
            {
                MessageBox.Show(FactoryInstanceContainer.Localization.GetTranslation("AP_ENGINE_NOT_AVAILABLE"),
                    FactoryInstanceContainer.Localization.GetTranslation("AP_INFORMATION"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (!IsTcpIpConnection && !BinaryHelper.IsVersionSupported(Constants.SupportedApEngineVersions, apEngineVersion))
            {
                // The unsupported version is shown split into major and minor parts by
                // BinaryHelper, which fill the message's placeholders.
                var versionParts = new object[]
                {
                    BinaryHelper.GetMajor(apEngineVersion),
                    BinaryHelper.GetMinor(apEngineVersion)
                };

                MessageBox.Show(string.Format(FactoryInstanceContainer.Localization.GetTranslation("AP_ENGINE_VERSION_NOT_SUPPORTED"), versionParts),
                    FactoryInstanceContainer.Localization.GetTranslation("AP_ERROR"),
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Over TCP/IP the library version read from the drive is replaced by this fixed
            // constant before it is published.
            if (IsTcpIpConnection)
                libraryVersion = 16777216u;

            // An existing view is reused: its window is shown on request, and no new handlers or
            // connected message are added.
            if (_viewDictionary.GetView(channel, driveNode) != null)
            {
                if (showWindow)
                    OpenUserModuleWindow(moduleName, channel, driveNode);
                return;
            }

            // The view was checked as absent just above, so isNewView is true on this path.
            var isNewView = CreateAndSetView(moduleName, channel, driveNode);
            InitializeView(channel, driveNode, isNewView);

            // The handlers serve every drive, since each message carries its channel and node; the
            // flag ensures each is registered only once.
            if (!_messagesSubscribed)
            {
                Messager.Instance.Subscribe<BlockDefinitionFileReadingRequestMessage>(ReadBlockDefinitionFile);
                Messager.Instance.Subscribe<UnlockPasswordMessage>(UnlockPassword);
                Messager.Instance.Subscribe<ProgramFileReadingRequestMessage>(ReadProgram);
                Messager.Instance.Subscribe<ProgramFileWritingRequestMessage>(WriteProgram);
                Messager.Instance.Subscribe<EngineStatusMessage>(EngineStatus);
                Messager.Instance.Subscribe<RequestEditModeMessage>(RequestEditMode);
                Messager.Instance.Subscribe<EndEditModeMessage>(EndEditMode);
                Messager.Instance.Subscribe<RequestRunningModeMessage>(RequestRunningMode);
                Messager.Instance.Subscribe<EraseProgramMessage>(EraseProgram);
                Messager.Instance.Subscribe<BlockIoValueRequestMessage>(GetBlockIoValue);
                Messager.Instance.Subscribe<ActiveSequenceStateRequestMessage>(GetActiveSequenceState);
                Messager.Instance.Subscribe<ParameterSelectionWindowRequestMessage>(SelectParameter);

                _messagesSubscribed = true;
            }

            // The window opens before the connected message is published.
            if (showWindow)
                OpenUserModuleWindow(moduleName, channel, driveNode);

            // The connected message carries the drive properties from the repository along with
            // both versions.
            var parameterSource = _repository.Load(channel, driveNode);

            var connectedMessage = new DriveConnectedMessage(moduleName, channel, driveNode, apEngineVersion,
                libraryVersion, IsTcpIpConnection)
            {
                DriveProperties = parameterSource.DriveProperties
            };
            Messager.Instance.Publish(connectedMessage);
        }

        private void InitializeView(int channel, int driveNode, bool isNewView)
        {
            if (isNewView)
            {
                var parameterSource = _repository.Load(channel, driveNode);
                // Removing the handler before adding it keeps a repeated call from subscribing it
                // twice.
                parameterSource.ConnectionChanged -= OnConnectionChanged;
                parameterSource.ConnectionChanged += OnConnectionChanged;

                var drive = _server.GetDrive(channel, driveNode);
                drive.Notification -= ViewModel_Notification;
                drive.Notification += ViewModel_Notification;

                // New views get the current write permission at once, not only after the next lock
                // or access change.
                PublishDriveWritingLock(channel, driveNode);
            }

            var loadingText = FactoryInstanceContainer.Localization.GetTranslation("AP_LOADING");
            // A progress dialog is shown while the view's properties are set and closed at the
            // end; an exception in between leaves it open.
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(loadingText, Visibility.Hidden, false);

            var view = _viewDictionary.GetView(channel, driveNode);
            // The view starts active; OnConnectionChanged clears the flag when the drive
            // disconnects.
            view.IsActive = true;
            view.ModuleName = ModuleName;
            view.ReconnectDataSource = ReconnectDataSource;
            view.Dispose = () => null;
            // The activity event is added without removing it first; OnWindowClosed detaches it.
            view.ActivityChanged += ViewModel_ActivityChanged;

            FactoryInstanceContainer.ProgressDialog.Close();
        }

        private void RegisterNavigationItem()
        {
            // The ref argument lets _apProgramName hold the displayed text that OnLanguageChanging
            // later renames.
            AddDriveNavigationItem(ResourceKeyContract.AP_PROGRAM, ref _apProgramName, SetView);
        }

        private void OpenUserModuleWindow(string moduleName, int channel, int driveNode)
        {
            var guid = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + moduleName);

            // A drive on channel 0, node 3 gets the suffix " (0/3)" after the translated title.
            var driveDescription = " (" + channel + "/" + driveNode + ")";

            var windowTitle = FactoryInstanceContainer.Localization.GetTranslation(ResourceKeyContract.AP_PROGRAM) + driveDescription;

            var view = _viewDictionary.GetView(channel, driveNode);

            // The state and view are passed as callbacks; OnWindowClosed is the close handler that
            // undoes InitializeView.
            _windowManager.Activate(guid, windowTitle, ModuleName, () => SerializedStateValue(channel, driveNode),
                () => view, OnWindowClosed);
        }

        private object GetUserViewModelData()
        {
            return null;
        }

        private object ReconnectDataSource()
        {
            return GetUserViewModelData();
        }

        private void EndEditMode(EndEditModeMessage message)
        {
            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (adaptiveProgram == null)
            {
                // Every handler below follows the same pattern: unsupported drives get
                // UnsupportedDriveMessage, and otherwise the drive's reply words are published.
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Ending edit mode sends DoCommand with a single zero word as its argument.
            AdaptiveManagementResp result =
                adaptiveProgram.WriteCommand(AdaptiveManagementCommands.DoCommand, new ushort[1]);

            Messager.Instance.Publish(new EndEditModeResultMessage(message.Channel, message.DriveNode,
                TransformToMessageResultData(result)));
        }

        private void EngineStatus(EngineStatusMessage message)
        {
            // A Locked status answers at once with fixed status words, without contacting the
            // adaptive program.
            if (GetProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.Locked)
            {
                Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, new List<ushort> { 0x10, 0 }));
                return;
            }

            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            AdaptiveManagementResp result = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.EngineStatus);
            Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, TransformToMessageResultData(result)));
        }

        private void EraseProgram(EraseProgramMessage message)
        {
            // The local named drive holds the adaptive program, not the drive object.
            AdaptiveProgram drive = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (drive == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var result =
                drive.WriteCommand(AdaptiveManagementCommands.EraseProgram);

            Messager.Instance.Publish(new EraseProgramResultMessage(message.Channel, message.DriveNode,
                TransformToMessageResultData(result)));
        }

        private AdaptiveProgram GetAdaptiveProgram(int channel, int driveNode)
        {
            // Returns null when no drive exists for the channel and node, which callers report as
            // an unsupported drive.
            var drive = _server.GetDrive(channel, driveNode);

            if (drive == null) return null;

            return drive.GetAdaptiveProgram();
        }

        private List<DriveParameterType> GetDisabledTypesFromEnabled(List<DriveParameterType> enabledTypes)
        {
            // Returns the complement of enabledTypes over every DriveParameterType value; for
            // example {Bit} yields every other value.
            var disabledTypes = new List<DriveParameterType>();

            foreach (var type in Enum.GetValues(typeof(DriveParameterType)).Cast<DriveParameterType>())
            {
                if (!enabledTypes.Contains(type))
                    disabledTypes.Add(type);
            }

            return disabledTypes;
        }

        private List<ushort> TransformToMessageResultData(AdaptiveManagementResp response)
        {
            // A null response yields null instead of throwing, so result messages can carry null
            // data.
            return response?.Data;
        }

        private List<double?> PinsToIoValues(IEnumerable<AdaptivePin> pins)
        {
            if (pins == null) return null;
            var values = new List<double?>();
            foreach (var pin in pins)
            {
                // A pin that already has a value is used as it is; otherwise the raw integer is
                // scaled by DisplayFormat decimal places.
                if (pin.Value.HasValue)
                {
                    values.Add(pin.Value);
                }
                else
                {
                    var rawValueStr = pin.RawValue.ToString(System.Globalization.CultureInfo.CurrentUICulture);
                    if (pin.DisplayFormat > 0)
                    {
                        // DisplayFormat is the number of digits after the separator; RawValue 1234
                        // with DisplayFormat 2 becomes "12.34" and parses to 12.34 (with "." as
                        // the separator).
                        var decimalPosition = rawValueStr.Length - pin.DisplayFormat;
                        // Leading zeros are added until at least one digit precedes the separator;
                        // RawValue 5 with DisplayFormat 3 goes "05", "005", "0005" and then
                        // becomes "0.005".
                        for (; decimalPosition < 1; decimalPosition++)
                            rawValueStr = 0 + rawValueStr;
                        // The separator, and the parse below, both use CurrentUICulture, so the
                        // text stays consistent with the parse.
                        rawValueStr = rawValueStr.Insert(decimalPosition, System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                    }
                    if (double.TryParse(rawValueStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out var converted))
                    {
                        values.Add(converted);
                    }
                    else
                    {
                        // Text that does not parse adds null, so the list keeps one entry per pin.
                        values.Add(null);
                    }
                }
            }

            return values;
        }

        private void ReadProgram(ProgramFileReadingRequestMessage message)
        {
            int result = 0;
            byte[] binaryData = null;

            // A Locked status answers with a fixed result code and no data, without reading the
            // file.
            if (GetProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.Locked)
            {
                Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, 8, null));
                return;
            }

            if (GetAdaptiveProgram(message.Channel, message.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            result = _server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApFileId,
                ref binaryData);

            Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, result, binaryData));
        }

        private void WriteProgram(ProgramFileWritingRequestMessage message)
        {
            if (GetAdaptiveProgram(message.Channel, message.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Unlike ReadProgram, no protection check is made before writing; the write status is
            // forwarded unchanged.
            var result = _server.WriteFile(message.Channel, message.DriveNode, 0, message.DriveId, message.ApFileId,
                message.Data);

            Messager.Instance.Publish(new ProgramFileWrittenMessage(message.Channel, message.DriveNode, result));
        }

        private void RequestEditMode(RequestEditModeMessage message)
        {
            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            AdaptiveManagementResp result = adaptiveProgram?.WriteCommand(AdaptiveManagementCommands.BeginEditing);

            Messager.Instance.Publish(new RequestEditModeResultMessage(message.Channel, message.DriveNode,
                TransformToMessageResultData(result)));
        }

        private void RequestRunningMode(RequestRunningModeMessage message)
        {
            AdaptiveProgram adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Sends the command to enter running mode and forwards the drive's reply words.
            AdaptiveManagementResp result = adaptiveProgram?.WriteCommand(AdaptiveManagementCommands.BeginRuning);

            Messager.Instance.Publish(new RequestRunningModeResultMessage(message.Channel, message.DriveNode,
                TransformToMessageResultData(result)));
        }

        private void SelectParameter(ParameterSelectionWindowRequestMessage message)
        {
            // Resolves a new selection view model from the Unity container for each request.
            DriveParameterSelectionViewModel driveParameterSelectionViewModel =
                _container.Resolve<DriveParameterSelectionViewModel>();

            if (driveParameterSelectionViewModel == null) return;

            var uiDrive = _driveService.GetDrive(message.Channel, message.DriveNode);

            int? bitPosition = null;
            List<DriveParameterType> disabledTypes = null;

            driveParameterSelectionViewModel.BitSelectionVisibility = message.BitVisible;

            // With filtering on, a bool target allows only Bit parameters and any other target
            // allows only Application parameters; every other type is disabled.
            if (message.IsFilteringOn)
            {
                List<DriveParameterType> paramTypes;

                if (message.Type == typeof(bool))
                {
                    paramTypes = new List<DriveParameterType>
                    {
                        DriveParameterType.Bit
                    };
                }
                else
                {
                    paramTypes = new List<DriveParameterType>
                    {
                        DriveParameterType.Application
                    };
                }

                disabledTypes = GetDisabledTypesFromEnabled(paramTypes);
            }

            // The dialog is modal over the main window and returns the chosen bit through
            // bitPosition.
            var param = driveParameterSelectionViewModel.ShowSingleParameterSelectionDialog(
                Helpers.MainWindow,
                ref bitPosition, uiDrive, disabledTypes, false, null,
                message.CurrentAddress) as ParameterDTO;

            if (param is null)
            {
                // Cancelling still publishes a selection message, with no parameter and type
                // _None, so the requester always gets an answer.
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0,
                    DriveParameterType._None));
                return;
            }

            var device = _server.GetDrive(message.Channel, message.DriveNode);

            if (device is null || device.GetParameterSource() is null)
            {
                Logger.Instance.Error("The drive or its parameter source could not be found.");
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0,
                    DriveParameterType._None));
                return;
            }

            // The selected parameter's type is taken from the drive's parameter source rather than
            // from the dialog's result.
            var viewModel = device.GetParameterSource().GetParameterViewModel(param.Group, param.Index);

            if (viewModel is null || viewModel.Parameter is null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0,
                    DriveParameterType._None));
                return;
            }

            Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode,
                   param, bitPosition, viewModel.Parameter.Type));
        }

        private void UnlockPassword(UnlockPasswordMessage message)
        {
            AdaptiveProgram adaptiveProgram = null;
            try
            {
                // A failed lookup is logged and then handled the same way as a missing adaptive
                // program.
                adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            }
            catch (Exception ex)
            {
                var message1 = LocalizationManager.Instance[this, "AP_PROGRAM_ACCESS_ERROR"];
                Logger.Instance.Error(ex.GetType(), message1);
            }

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            try
            {
                var result =
                     adaptiveProgram.WriteCommand(AdaptiveManagementCommands.AdaptiveProgramPassword);

                Messager.Instance.Publish(new UnlockPasswordResultMessage(message.Channel, message.DriveNode,
                    TransformToMessageResultData(result)));
            }
            catch (Exception ex)
            {
                // A failed password command is only logged, and no result message is published.
                var message2 = LocalizationManager.Instance[this, "AP_UNLOCK_PASSWORD_ERROR"];
                Logger.Instance.Error(ex.GetType(), message2);
            }
        }

        private void ViewModel_ActivityChanged(object sender, ContentActiveEventArgs e)
        {

        }
    }
}
