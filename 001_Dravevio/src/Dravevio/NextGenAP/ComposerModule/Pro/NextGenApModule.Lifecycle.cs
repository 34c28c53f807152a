/*
 * Drives the per-drive editor window for adaptive programs on connected drives: it checks the
 * operating system, tool version, connection and drive firmware versions, builds the drive's view
 * through MEF, and wires the drive's connection, notification and view events. Once the first
 * window opens, a single set of Messager subscriptions serves every drive, because each request
 * message carries its own channel and node. Each handler looks up the drive's adaptive program
 * through `_server`, sends a command or file transfer, and publishes a matching result message, or
 * `UnsupportedDriveMessage` when there is no program. `_windowDictionary` maps (channel, node) to
 * views and is shared by all handlers. `_server` is shared as well, and opening a Bluetooth drive
 * replaces it for every later call. Closing a window runs `OnDriveItemUnregistered`, which undoes
 * the wiring done by `InitializeView`.
 */
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Core.Messages.APEngineStatus;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile;
using Dravevio.NextGenAP.Core.Messages.DriveConnection;
using Dravevio.NextGenAP.Core.Messages.Parameters;
using Dravevio.NextGenAP.Core.Messages.ProgramFile;
using Dravevio.Tools.Common.Localization;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.WindowManager;
using Core.Utils;
using PathNameComparison;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    [Module(ModuleName = "NextGenAp")]
    public partial class NextGenApModule : ModuleBase
    {
        /// <summary>
        /// Holds the last translated text of the navigation item. It is written by both the local
        /// and the Bluetooth registration, and it is read as the old name that
        /// `UpdateDriveNavigationItemName` replaces when the language changes.
        /// </summary>
        private string _bluetoothRegistrationName;

        /// <summary>
        /// Reads the global connection option on every access rather than caching it, so two checks
        /// within one method can see different values if the option changes in between.
        /// </summary>
        private bool IsBluetooth => global::Core.Utils.InstanceContainer.ConnectionOptions == global::Core.UserControls.Dialogs.ConnectionEnum.Bluetooth;

        /// <summary>
        /// Derives the directory from the assembly's `CodeBase` URI. Escaped characters such as
        /// `%20` are unescaped to spaces before the file name is stripped, so folders with spaces
        /// resolve to a usable file system path.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                var path = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path;
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(path));
            }
        }

        /// <summary>
        /// Registers the navigation item first, then listens for Bluetooth devices, and finally
        /// loads the module directory's assemblies into the process before any view is composed
        /// from that directory in `CreateView`.
        /// </summary>
        public override void Initialize()
        {
            AddLocalDriveNavigationItem();
            _eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);
            var pluginDirectory = AssemblyDirectory + "";
            LoadAssemblies(pluginDirectory);
        }

        /// <summary>
        /// Serializes the window state of the given drive.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        /// <returns></returns>
        public string SerializedStateValue(int channel, int driveNode)
        {
            // Only the channel and node go into the serialized object. `ShowWindow` hands this
            // method to the window manager as the callback that captures a window's state.
            var vm = new NextGenApViewModule
            {
                DriveChannel = channel,
                DriveNode = driveNode
            };

            return ClassSerializer.Serialize(vm);
        }

        /// <summary>
        /// When the translation is null or empty, nothing is registered and `itemName` keeps its
        /// old value. Otherwise the item is registered for all drives with the given callback, and
        /// the translated text is written back through `ref` so that a later rename knows which
        /// entry to change.
        /// </summary>
        protected void AddDriveNavigationItem(string translationId, ref string itemName, Action<string, int, int> callback)
        {
            var translatedString = LocalizationProvider.GetTranslation(translationId);
            if (string.IsNullOrEmpty(translatedString))
                return;

            DriveNavigationRegister.AddItemAndRegisterActionToAllDrives(translationId, translatedString, callback);
            itemName = translatedString;
        }

        /// <summary>
        /// An empty translation leaves both the registered item and `oldName` untouched. Otherwise
        /// the entry is renamed from the old text to the new one, and the new text is stored so the
        /// next language change starts from it.
        /// </summary>
        protected void UpdateDriveNavigationItemName(string translationId, ref string oldName)
        {
            var translatedString = LocalizationProvider.GetTranslation(translationId);

            if (string.IsNullOrEmpty(translatedString))
                return;

            DriveNavigationRegister.ChangeLanguage(oldName, translatedString);
            oldName = translatedString;
        }

        /// <summary>
        /// Reads the active sequence state from the drive and publishes it.
        /// </summary>
        /// <param name="message">The request message.</param>
        private void OnActiveSequenceState(ActiveSequenceStateRequestMessage message)
        {
            // Every drive request handler in this class starts this way: a missing drive or a
            // drive without an adaptive program makes `GetAdaptiveProgram` return null, and the
            // requester gets `UnsupportedDriveMessage` instead of a result.
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }
            var view = _windowDictionary.GetView(message.Channel, message.DriveNode);
            // An absent or inactive view ends the request silently, so the requester receives no
            // reply at all. `OnDeviceConnectionChanged` clears `IsActive` when the drive
            // disconnects.
            if (view == null || !view.IsActive)
            {
                return;
            }

            // Sends the state-number command with no payload. `GetResponseData` turns a missing
            // response into null data in the published result.
            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.GetStateNumber, null);

            Messager.Instance.Publish(new ActiveSequenceStateResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Reads a block definition file from the drive and publishes its content.
        /// </summary>
        /// <param name="message">The request message.</param>
        private void OnBlockDefinitionFileReading(BlockDefinitionFileReadingRequestMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }
            // Form data for this module is published with a null payload before the file read
            // starts.
            _formDataPublisher.PublishFormData(ModuleName, null);

            byte[] data = null;
            // `ReadFile` fills `data` through the out parameter and returns a size. Both are
            // forwarded unchanged, so the receiver must interpret the size.
            var size = _server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApBlockFileId, out data);

            Messager.Instance.Publish(new BlockDefinitionFileReadMessage(message.Channel, message.DriveNode, size, data));
        }

        /// <summary>
        /// Reads the pin values of the requested blocks and publishes them.
        /// </summary>
        /// <param name="message">The request message.</param>
        private void OnBlockConnectionsIoValues(BlockIoValueRequestMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }
            var view = _windowDictionary.GetView(message.Channel, message.DriveNode);
            if (view == null || !view.IsActive)
                return;
            // Results are keyed by block id. A block id that appears twice in `BlockIds` makes
            // `Dictionary.Add` throw `ArgumentException` on its second occurrence.
            var result = new Dictionary<uint, List<double?>>();
            var blockIds = message.BlockIds;
            for (var index = 0; index < blockIds.Length; index++)
            {
                var blockId = blockIds[index];
                // Activity is checked again before each block. If the view goes inactive partway
                // through, for example because of a disconnect event, the blocks read so far are
                // discarded and nothing is published.
                if (!view.IsActive)
                    return;
                // The message's numeric pin type is cast to `AdaptivePinType` before the drive is
                // queried for that block's connected pins.
                var pins = adaptiveProgram.AdaptiveBlockConnections((AdaptivePinType)message.PinType, blockId);
                var pinValues = GetPinValues(pins);
                // `GetPinValues` returns null when the drive reports no pin list, so such a block
                // maps to a null entry rather than to an empty list.
                result.Add(blockId, pinValues);
            }
            Messager.Instance.Publish(new BlockIoValueResultMessage(message.Channel, message.DriveNode, message.PinType, message.BlockIds, result));
        }

        /// <summary>
        /// Get the protection status of the current drive.
        /// </summary>
        /// <param name="channel">The communication channel.</param>
        /// <param name="node">The node address of the drive.</param>
        /// <returns>Returns the protection status of the application</returns>
        private ApProgramProtectionStatus GetApProgramProtectionStatus(int channel, int node)
        {
            // A drive that cannot be found counts as `NotEnabled`. Only a `Locked` state of the
            // `ProtectAP` user lock bit gives `Locked`, and every other lock state gives
            // `NotEnabled`.
            var drive = _server.GetDrive(channel, node);

            if (drive == null) return ApProgramProtectionStatus.NotEnabled;

            if (_userLockStateManager.GetUserLockState(drive, UserLockBits.ProtectAP) == UserLockState.Locked)
            {
                return ApProgramProtectionStatus.Locked;
            }
            return ApProgramProtectionStatus.NotEnabled;
        }

        /// <summary>
        /// Releases the handlers and the view of a closed drive window.
        /// </summary>
        /// <param name="guid">Guid of the window.</param>
        private void OnDriveItemUnregistered(Guid guid)
        {
            // Runs as the close callback that `ShowWindow` passes to the window manager. It
            // removes the three subscriptions made in `InitializeView` and
            // `OnDeviceConnectionChanged`'s source, each behind its own null guard, and only then
            // removes the view, because the earlier steps still need `GetView` to find it.
            if (_windowDictionary == null)
                return;

            var driveItem = _windowDictionary.GetDriveItem(guid);
            if (driveItem == null)
                return;

            if (Repository != null)
            {
                // `Repository.Load` is called again here to reach the same parameter source that
                // `InitializeView` attached `OnDeviceConnectionChanged` to.
                var parameterSource = Repository.Load(driveItem.Channel, driveItem.DriveNode, _server);
                if (parameterSource != null)
                {
                    parameterSource.ConnectionChanged -= OnDeviceConnectionChanged;
                }
            }

            var view = _windowDictionary.GetView(driveItem.Channel, driveItem.DriveNode);
            if (view != null)
            {
                view.ActivityChanged -= ViewActivityChanged;
            }

            if (_server != null)
            {
                var drive = _server.GetDrive(driveItem.Channel, driveItem.DriveNode);
                if (drive != null)
                {
                    drive.Notification -= HandleDriveNotification;
                }
            }

            _windowDictionary.RemoveView(guid);
        }

        /// <summary>
        /// Event method fired when the connection state of a drive changes.
        /// </summary>
        /// <param name="sender">Object that rises the event.</param>
        /// <param name="e">Event arguments</param>
        private void OnDeviceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // `view` may be null when the drive has no open window. The branches below each depend
            // only on the event type and the connection flag, not on the view.
            var view = _windowDictionary.GetView(e.Channel, e.Node);

            // Only the connected-status event changes view activity; other event types
            // leave it as it is.
            if (view != null && e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                view.IsActive = e.IsConnected;
            }

            // On connect, the engine version comes from the drive properties of the reloaded
            // parameter source, and the block library version is read from device info. The fixed
            // Bluetooth value used by the open methods is not applied here.
            if (e.IsConnected && e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                var parameterSource = Repository.Load(e.Channel, e.Node, _server);
                var apEngineVersion = parameterSource.DriveProperties.APEngineVersion;
                object profileRevision = null;
                var dataLength = 0;
                // The block library version is passed on as a nullable unsigned value, so a missing
                // reading arrives as null rather than 0.
                _server.GetDeviceInfoData(e.Channel, e.Node, DevInfoCode.AP_FUNCTION_BLOCK_LIB_VERSION, out profileRevision, out dataLength);
                Messager.Instance.Publish(new DriveConnectedMessage(e.DriveName, e.Channel, e.Node, apEngineVersion, profileRevision == null ? null : Convert.ToUInt32(profileRevision), IsBluetooth)
                {
                    DriveProperties = parameterSource.DriveProperties
                });
                return;
            }

            // On disconnect, the view has already been marked inactive above, which makes the
            // state and pin-value handlers stop answering for this drive.
            if (!e.IsConnected && e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                Messager.Instance.Publish(new DriveDisconnectedMessage(e.Channel, e.Node));
                return;
            }

            // Before the window is closed, the current program is saved when the view is a
            // `MainView`. The window id is built from the module name plus the drive name, the
            // same key used by `CreateView` and `ShowWindow`.
            if (e.EventType == ConnectionEventType.ActiveDriveChange)
            {
                // Save the current Program in the UI
                var currentView = view as MainView;
                currentView?.SaveFile();

                var windowManager = _windowManager as WindowManagerViewModel;
                // If the window manager is not a `WindowManagerViewModel`, the save above has
                // still happened but no window is closed.
                if (windowManager == null)
                    return;
                var driveOnFocus = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + e.DriveName);
                windowManager.CloseWindow(driveOnFocus);
                return;
            }

            // A change in accessibility republishes whether the drive is writable, so the UI can
            // update its write lock.
            if (e.EventType == ConnectionEventType.AccessibilityChanged)
            {
                PublishDriveWritingLock(e.Channel, e.Node);
            }
        }

        /// <summary>
        /// Creates the view of the drive from the plug-in directory.
        /// </summary>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="channel">The communication channel.</param>
        /// <param name="node">The node address of the drive.</param>
        /// <returns>True if a new view was created.</returns>
        private bool CreateView(string driveName, int channel, int node)
        {
            // Returns false without building anything when a view already exists. `InitializeView`
            // then skips registering the drive handlers, which prevents them from being attached
            // twice.
            if (_windowDictionary.GetView(channel, node) != null)
                return false;

            LocalizationManager.UpdateLanguageSourceDirectory(AssemblyDirectory + "");
            var pluginDirectory = AssemblyDirectory + "";
            // A fresh MEF catalog and container are built on every call. `GetExport<IView>`
            // requires exactly one `IView` export in the directory and throws if it finds none or
            // more than one.
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new DirectoryCatalog(pluginDirectory, ""));
            var container = new CompositionContainer(catalog);
            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + driveName);
            try
            {
                // The exported view is stored under this drive's channel, node and window id,
                // which later lets `GetView` and `RemoveView` find it.
                _windowDictionary.AddView(channel, node, windowId, container.GetExport<IView>().Value);
            }
            catch (ReflectionTypeLoadException)
            {
                _logger.Error("", GetType(), "");
                // Type-load failures are logged and then rethrown, so the caller's window opening
                // stops at this point. Any other exception propagates without being logged.
                throw;
            }
            return true;
        }

        /// <summary>
        /// Loads all assemblies found in the given directory.
        /// </summary>
        /// <param name="path">The directory to search.</param>
        private void LoadAssemblies(string path)
        {
            // Searches the directory tree recursively, collects full paths, and drops entries that
            // `FileNameComparer` treats as duplicates, so files with matching names in different
            // subfolders are loaded only once.
            var assemblyFiles = new DirectoryInfo(path).GetFiles("", SearchOption.AllDirectories)
                .Select(fileInfo => fileInfo.FullName)
                .Distinct(new FileNameComparer())
                .ToList();

            foreach (var assemblyFile in assemblyFiles)
            {
                try
                {
                    // Each load failure is swallowed, so an unloadable or non-assembly file does
                    // not stop the remaining files from loading.
                    Assembly.LoadFrom(assemblyFile);
                }
                catch
                {
                }
            }

            // Also loads the assembly that defines `Clipboard`, identified by its full name.
            Assembly.Load(typeof(Clipboard).Assembly.FullName);
        }

        /// <summary>
        /// Updates the language and the navigation item name.
        /// </summary>
        private void LocalizationProviderLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The localization manager is switched to the new language first, and then the
            // navigation entry is renamed using the stored name.
            LocalizationManager.UpdateLanguage(e.Language);
            UpdateDriveNavigationItemName(Constants.Localization.NextgenAp, ref _bluetoothRegistrationName);
        }

        /// <summary>
        /// Fired when the navigation item of a drive is selected.
        /// </summary>
        private void OnDriveItemSelected(string driveName, int channel, int node)
        {
            // Selecting the navigation item always asks for the window to be shown, even when the
            // drive's view already exists.
            OpenDriveWindow(driveName, channel, node, true);
        }

        /// <summary>
        /// Checks the system and the drive and opens the window of the drive.
        /// </summary>
        private void OpenDriveWindow(string driveName, int channel, int node, bool showWindow)
        {
            // Each check below shows a localized dialog and returns when it fails. The checks are,
            // in order: an operating system major version below 6, a 1.x tool version, a
            // disconnected drive, firmware reporting no versions, and an unsupported engine
            // version.
            if (Environment.OSVersion.Version.Major < 6)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            var toolVersion = global::Core.Lib.Utils.Helpers.VersionInformation;
            // Only major version 1 is checked. For example, 1.8 is rejected, while 1.9 and 2.0
            // both pass.
            if (toolVersion.Major == 1 && toolVersion.Minor < 9)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            // The connection is checked before any device info is read, so the version reads below
            // always target a connected drive.
            if (!_server.DriveConnected(channel, node))
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            object apEngineVersion = null;
            object profileRevision = null;
            var dataLength = 0;
            _server.GetDeviceInfoData(channel, node, DevInfoCode.AP_ENGINE_INTERFACE_VERSION, out apEngineVersion, out dataLength);
            try
            {
                // `Convert.ToUInt32` turns a null reading into 0, and the catch turns values that
                // cannot be converted into `0u`. Either way the variable then holds a boxed
                // `uint`, which keeps the `(uint)` unboxing casts below from throwing.
                apEngineVersion = Convert.ToUInt32(apEngineVersion);
            }
            catch
            {
                apEngineVersion = 0u;
            }
            _server.GetDeviceInfoData(channel, node, DevInfoCode.AP_FUNCTION_BLOCK_LIB_VERSION, out profileRevision, out dataLength);
            try
            {
                // The block library version is normalized the same way: a null or unconvertible
                // reading becomes `0u`.
                profileRevision = Convert.ToUInt32(profileRevision);
            }
            catch
            {
                profileRevision = 0u;
            }

            // On non-Bluetooth connections, a drive that reports 0 for both versions is rejected.
            // If only one of the two is 0, the drive goes on to the engine version check.
            if (!IsBluetooth && (uint)profileRevision == 0 && (uint)apEngineVersion == 0)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            // The engine version must be in `SupportedApEngineVersions`. When it is not, its major
            // and minor parts are split out by `BinaryHelper` and shown in a `CriticalInfo`
            // dialog.
            if (!IsBluetooth && !BinaryHelper.IsVersionSupported(Dravevio.NextGenAP.Controls.Models.Constants.SupportedApEngineVersions, (uint)apEngineVersion))
            {
                var major = BinaryHelper.GetMajor((uint)apEngineVersion);
                var minor = BinaryHelper.GetMinor((uint)apEngineVersion);
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = string.Format(FactoryInstanceContainer.Localization.GetTranslation(""), major, minor);
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.CriticalInfo,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            if (IsBluetooth)
            {
                // Bluetooth connections always publish this fixed block library version instead of the
                // value read from the drive.
                profileRevision = 16777216u;
            }

            // When the view already exists, the method only brings the window forward if asked to.
            // It skips subscription and does not publish `DriveConnectedMessage` again.
            if (_windowDictionary.GetView(channel, node) != null)
            {
                if (showWindow)
                {
                    ShowWindow(driveName, channel, node);
                }
                return;
            }

            // In this path no view exists yet, so `CreateView` normally returns true. That makes
            // `InitializeView` attach the drive handlers and mark the view active.
            var isNewView = CreateView(driveName, channel, node);
            InitializeView(channel, node, isNewView);

            // The subscriptions are made once per module instance and serve all drives. Request
            // messages published before the first window opens have no handler in this class.
            if (!_messagesSubscribed)
            {
                Messager.Instance.Subscribe<BlockDefinitionFileReadingRequestMessage>(OnBlockDefinitionFileReading);
                Messager.Instance.Subscribe<UnlockPasswordMessage>(OnUnlockPassword);
                Messager.Instance.Subscribe<ProgramFileReadingRequestMessage>(OnProgramFileReadingRequest);
                Messager.Instance.Subscribe<ProgramFileWritingRequestMessage>(OnProgramFileWritingRequest);
                Messager.Instance.Subscribe<EngineStatusMessage>(OnEngineStatus);
                Messager.Instance.Subscribe<RequestEditModeMessage>(OnRequestEditMode);
                Messager.Instance.Subscribe<EndEditModeMessage>(OnEndEditMode);
                Messager.Instance.Subscribe<RequestRunningModeMessage>(OnRequestRunningMode);
                Messager.Instance.Subscribe<EraseProgramMessage>(OnEraseProgram);
                Messager.Instance.Subscribe<BlockIoValueRequestMessage>(OnBlockConnectionsIoValues);
                Messager.Instance.Subscribe<ActiveSequenceStateRequestMessage>(OnActiveSequenceState);
                Messager.Instance.Subscribe<ParameterSelectionWindowRequestMessage>(OnSingleParameterSelectionWindowRequest);
                _messagesSubscribed = true;
            }

            if (showWindow)
            {
                ShowWindow(driveName, channel, node);
            }

            // The parameter source is loaded once more only to attach the drive properties to the
            // connection message. That message carries the normalized versions, including the
            // fixed Bluetooth revision where it applies.
            var parameterSource = Repository.Load(channel, node, _server);
            Messager.Instance.Publish(new DriveConnectedMessage(driveName, channel, node, (uint)apEngineVersion, (uint)profileRevision, IsBluetooth)
            {
                DriveProperties = parameterSource.DriveProperties
            });
        }

        /// <summary>
        /// Checks the system and the Bluetooth drive and opens the window of the drive.
        /// </summary>
        private void OpenBluetoothDriveWindow(string driveName, int channel, int node, bool showWindow = true)
        {
            // Follows the same sequence of checks as `OpenDriveWindow`. The difference is that it
            // requires an active Bluetooth drive instead of a connected drive on `_server`, and it
            // shows the window in both the existing-view and the new-view paths.
            if (Environment.OSVersion.Version.Major < 6)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            var toolVersion = global::Core.Lib.Utils.Helpers.VersionInformation;
            if (toolVersion.Major == 1 && toolVersion.Minor < 9)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            // Without an active Bluetooth drive, a failure dialog is shown and `_server` is left
            // untouched.
            if (_bluetoothConnection.ActiveDrive == null)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            // The shared `_server` field is replaced by the Bluetooth server. Every later handler,
            // lookup and write-lock check for any drive uses this instance until something else
            // assigns the field.
            _server = _bluetoothConnection.ServerInstance;

            object apEngineVersion = null;
            object profileRevision = null;
            var dataLength = 0;
            _server.GetDeviceInfoData(channel, node, DevInfoCode.AP_ENGINE_INTERFACE_VERSION, out apEngineVersion, out dataLength);
            try
            {
                apEngineVersion = Convert.ToUInt32(apEngineVersion);
            }
            catch
            {
                apEngineVersion = 0u;
            }
            _server.GetDeviceInfoData(channel, node, DevInfoCode.AP_FUNCTION_BLOCK_LIB_VERSION, out profileRevision, out dataLength);
            try
            {
                profileRevision = Convert.ToUInt32(profileRevision);
            }
            catch
            {
                profileRevision = 0u;
            }

            // These two checks are skipped while the global connection option is Bluetooth. They
            // apply only if the option says otherwise at the moment they run.
            if (!IsBluetooth && (uint)profileRevision == 0 && (uint)apEngineVersion == 0)
            {
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = FactoryInstanceContainer.Localization.GetTranslation("");
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            if (!IsBluetooth && !BinaryHelper.IsVersionSupported(Dravevio.NextGenAP.Controls.Models.Constants.SupportedApEngineVersions, (uint)apEngineVersion))
            {
                var major = BinaryHelper.GetMajor((uint)apEngineVersion);
                var minor = BinaryHelper.GetMinor((uint)apEngineVersion);
                var title = FactoryInstanceContainer.Localization.GetTranslation("");
                var message = new StringBuilder(Environment.NewLine);
                var text = string.Format(FactoryInstanceContainer.Localization.GetTranslation(""), major, minor);
                message.AppendLine(text);
                _messageWindowService.ShowDialog(DialogType.CriticalInfo,
                    new DialogConfiguration(message.ToString(), title, new Guid(""), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null),
                    (IList<TaskResult>)null, null);
                return;
            }

            if (IsBluetooth)
            {
                // This is the same fixed block library version that `OpenDriveWindow` publishes
                // for Bluetooth connections.
                profileRevision = 16777216u;
            }

            // An existing view is simply shown again, without subscribing or publishing a
            // connection message.
            if (_windowDictionary.GetView(channel, node) != null)
            {
                ShowWindow(driveName, channel, node);
                return;
            }

            // As in `OpenDriveWindow`, a new view gets the drive handlers, and the shared message
            // subscriptions are made only if none exist yet.
            var isNewView = CreateView(driveName, channel, node);
            InitializeView(channel, node, isNewView);

            if (!_messagesSubscribed)
            {
                Messager.Instance.Subscribe<BlockDefinitionFileReadingRequestMessage>(OnBlockDefinitionFileReading);
                Messager.Instance.Subscribe<UnlockPasswordMessage>(OnUnlockPassword);
                Messager.Instance.Subscribe<ProgramFileReadingRequestMessage>(OnProgramFileReadingRequest);
                Messager.Instance.Subscribe<ProgramFileWritingRequestMessage>(OnProgramFileWritingRequest);
                Messager.Instance.Subscribe<EngineStatusMessage>(OnEngineStatus);
                Messager.Instance.Subscribe<RequestEditModeMessage>(OnRequestEditMode);
                Messager.Instance.Subscribe<EndEditModeMessage>(OnEndEditMode);
                Messager.Instance.Subscribe<RequestRunningModeMessage>(OnRequestRunningMode);
                Messager.Instance.Subscribe<EraseProgramMessage>(OnEraseProgram);
                Messager.Instance.Subscribe<BlockIoValueRequestMessage>(OnBlockConnectionsIoValues);
                Messager.Instance.Subscribe<ActiveSequenceStateRequestMessage>(OnActiveSequenceState);
                Messager.Instance.Subscribe<ParameterSelectionWindowRequestMessage>(OnSingleParameterSelectionWindowRequest);
                _messagesSubscribed = true;
            }

            ShowWindow(driveName, channel, node);

            // The drive properties come from the repository entry loaded through the Bluetooth
            // server that was assigned above.
            var parameterSource = Repository.Load(channel, node, _server);
            Messager.Instance.Publish(new DriveConnectedMessage(driveName, channel, node, (uint)apEngineVersion, (uint)profileRevision, IsBluetooth)
            {
                DriveProperties = parameterSource.DriveProperties
            });
        }

        /// <summary>
        /// Registers the drive handlers and prepares the view of the drive.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        /// <param name="isNewView">True when the view has just been created.</param>
        private void InitializeView(int channel, int driveNode, bool isNewView)
        {
            // Each handler is removed before it is added, so running this again for the same drive
            // leaves exactly one subscription. The initial write-lock state is published right
            // after the drive notifications are wired.
            if (isNewView)
            {
                var parameterSource = Repository.Load(channel, driveNode, _server);
                parameterSource.ConnectionChanged -= OnDeviceConnectionChanged;
                parameterSource.ConnectionChanged += OnDeviceConnectionChanged;

                var drive = _server.GetDrive(channel, driveNode);
                drive.Notification -= HandleDriveNotification;
                drive.Notification += HandleDriveNotification;

                PublishDriveWritingLock(channel, driveNode);
            }

            var progressText = FactoryInstanceContainer.Localization.GetTranslation("");
            // The progress dialog is created with `Visibility.Hidden` and closed once the view
            // properties are set.
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(progressText, Visibility.Hidden, false);

            // The view must already exist in `_windowDictionary` at this point. Setting `IsActive`
            // to true is what lets the state and pin-value handlers answer for this drive.
            var view = _windowDictionary.GetView(channel, driveNode);
            view.IsActive = true;
            view.ModuleName = ModuleName;
            // The view gets two callbacks: reconnecting yields `CreateReconnectDataSource`'s
            // result, and disposing returns null. `ActivityChanged` is attached on every call,
            // whether or not the view is new.
            view.ReconnectDataSource = () => CreateReconnectDataSource();
            view.Dispose = () => null;
            view.ActivityChanged += ViewActivityChanged;

            FactoryInstanceContainer.ProgressDialog.Close();
        }

        /// <summary>
        /// Activates the window of the drive.
        /// </summary>
        private void ShowWindow(string driveName, int channel, int driveNode)
        {
            // The drive's channel and node are joined into an address string that is appended to
            // the translated module title.
            var driveAddress = "" + channel + "" + driveNode + "";
            // The window id uses the same module-name-plus-drive-name key as `CreateView`, so
            // `Activate` targets the window that belongs to this view.
            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + driveName);
            var title = FactoryInstanceContainer.Localization.GetTranslation(Constants.Localization.NextgenAp) + driveAddress;
            var view = _windowDictionary.GetView(channel, driveNode);

            // The view is looked up once and captured by the factory lambda.
            // `OnDriveItemUnregistered` is registered as the close callback, which later releases
            // this drive's handlers.
            _windowManager.Activate(windowId, title, ModuleName, () => SerializedStateValue(channel, driveNode)
                                  , () => view
                                  , OnDriveItemUnregistered, (string)null);
        }

        /// <summary>
        /// Creates a window management navigation entry.
        /// </summary>
        private void AddLocalDriveNavigationItem()
        {
            // Registers the entry for all drives, with `OnDriveItemSelected` as the callback, and
            // stores the translated text in `_bluetoothRegistrationName`.
            AddDriveNavigationItem(Constants.Localization.NextgenAp, ref _bluetoothRegistrationName, OnDriveItemSelected);
        }

        /// <summary>
        /// Event fired when the Bluetooth listener detects that a device has been added.
        /// </summary>
        /// <param name="args">Drive notification events.</param>
        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
        {
            // Uses `FactoryInstanceContainer.Localization` for the text, and nothing is registered
            // when that text is empty. The entry opens through `OpenBluetoothDriveWindow`, whose
            // `showWindow` defaults to true, and its text overwrites the stored registration name.
            var translatedString = FactoryInstanceContainer.Localization.GetTranslation(Constants.Localization.NextgenAp);
            if (string.IsNullOrEmpty(translatedString))
                return;

            DriveNavigationRegister.AddItemToBluetoothDrive(Constants.Localization.NextgenAp, translatedString, OpenBluetoothDriveWindow);
            _bluetoothRegistrationName = translatedString;
        }

        /// <summary>
        /// Publishes the protection status when the user lock state of a drive changes.
        /// </summary>
        private void HandleDriveNotification(object sender, DriveNotificationEventArgs e)
        {
            // Only user lock changes are handled. For each one, both the program protection status
            // and the write lock are republished, because both depend on the lock state.
            if (!e.Notification.UserLockStateChanged)
                return;

            PublishApProgramProtectionStatus(e.Channel, e.Node);
            PublishDriveWritingLock(e.Channel, e.Node);
        }

        /// <summary>
        /// Publishes the current protection status of the program on the drive.
        /// </summary>
        private void PublishApProgramProtectionStatus(int channel, int node)
        {
            // Errors are logged and not rethrown, because this runs inside a drive notification
            // handler.
            try
            {
                var protectionStatus = GetApProgramProtectionStatus(channel, node);
                Messager.Instance.Publish(new ApProgramProtectionChangedMessage(channel, node, protectionStatus));
            }
            catch (Exception ex)
            {
                var errorMessage = "" + ex.ToString() + "";
                Logger.Instance.Error(ex.GetType(), errorMessage);
            }
        }

        /// <summary>
        /// Publishes whether the drive can be written to.
        /// </summary>
        private void PublishDriveWritingLock(int channel, int node)
        {
            try
            {
                // Nothing is published when there is no server, no drive or no accessibility
                // service. Otherwise the message carries `CanWriteToDrive`'s answer for the drive.
                var drive = _server?.GetDrive(channel, node);
                if (drive == null)
                    return;
                if (_driveAccessibilityService == null)
                    return;

                var message = new DriveWritingLockMessage(channel, node, _driveAccessibilityService.CanWriteToDrive(drive));
                Messager.Instance.Publish(message);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.GetType(), ex.ToString());
            }
        }

        private void OnProgramFileReadingRequest(ProgramFileReadingRequestMessage message)
        {
            // Protection is checked before the adaptive program. A locked drive gets a read
            // message with code `0x08` and null data, and the drive is never read.
            if (GetApProgramProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.Locked)
            {
                Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, 0x08, null));
                return;
            }

            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            byte[] data = null;
            // The program file is read by `ApFileId`, and the returned size and data are forwarded
            // unchanged.
            var size = _server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApFileId, out data);

            Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, size, data));

        }
        private void OnProgramFileWritingRequest(ProgramFileWritingRequestMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // The file is written with 0 as the third argument, and the server's response is
            // forwarded directly in the written message. No view activity check is made before
            // writing.
            var resp = _server.WriteFile(message.Channel, message.DriveNode, 0, message.DriveId, message.ApFileId, message.Data);
            Messager.Instance.Publish(new ProgramFileWrittenMessage(message.Channel, message.DriveNode, resp));

        }

        /// <summary>
        /// Set the active panel to edit.
        /// </summary>
        /// <param name="message"></param>
        private void OnRequestEditMode(RequestEditModeMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Unlike the state and pin-value requests, the mode commands run without checking the
            // view's activity.
            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.RequestEditMode, null);
            Messager.Instance.Publish(new RequestEditModeResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Set the active panel to run.
        /// </summary>
        /// <param name="message"></param>
        private void OnRequestRunningMode(RequestRunningModeMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.RequestRunningMode, null);
            Messager.Instance.Publish(new RequestRunningModeResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Ends the edit mode.
        /// </summary>
        /// <param name="message"></param>
        private void OnEndEditMode(EndEditModeMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // End-edit is the only mode command here that sends a payload, a single word of 0.
            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.EndEditMode, new ushort[] { 0 });
            Messager.Instance.Publish(new EndEditModeResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Use to provide Engine status to UI
        /// </summary>
        /// <param name="message"></param>
        private void OnEngineStatus(EngineStatusMessage message)
        {
            // A locked drive gets a fixed pair of status words without the drive being queried.
            if (GetApProgramProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.Locked)
            {
                Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, new List<ushort>() { 0x0010, 0x0000 }));
                return;
            }

            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.EngineStatus, null);
            Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Erases AP Program in Executor/Editor memory.
        /// </summary>
        /// <param name="message"></param>
        private void OnEraseProgram(EraseProgramMessage message)
        {
            var adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.EraseProgram, null);
            Messager.Instance.Publish(new EraseProgramResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
        }

        /// <summary>
        /// Sends the unlock command to the program of the drive.
        /// </summary>
        /// <param name="message"></param>
        private void OnUnlockPassword(UnlockPasswordMessage message)
        {
            AdaptiveProgram adaptiveProgram = null;
            try
            {
                // An exception while looking up the program is logged and leaves `adaptiveProgram`
                // null, so the requester receives `UnsupportedDriveMessage`.
                adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            }
            catch (Exception ex)
            {
                var errorMessage = LocalizationManager.Instance[this, ""];
                Logger.Instance.Error(ex.GetType(), errorMessage);
            }

            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            try
            {
                // If the unlock command or the publish throws, the error is logged and no result
                // message is published.
                var resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.UnlockPassword, null);
                Messager.Instance.Publish(new UnlockPasswordResultMessage(message.Channel, message.DriveNode, GetResponseData(resp)));
            }
            catch (Exception ex)
            {
                var errorMessage = LocalizationManager.Instance[this, ""];
                Logger.Instance.Error(ex.GetType(), errorMessage);
            }
        }

        /// <summary>
        /// Gets the program of the selected drive.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        /// <returns>AdaptiveProgram</returns>
        private AdaptiveProgram GetAdaptiveProgram(int channel, int node)
        {
            // Uses whatever server `_server` currently holds. A null drive gives null, and so may
            // the drive's own `GetAdaptiveProgram` call.
            var drive = _server.GetDrive(channel, node);
            if (drive == null) return null;
            return drive.GetAdaptiveProgram();
        }

        /// <summary>
        /// Gets the data of a command response.
        /// </summary>
        /// <param name="response">The command response.</param>
        /// <returns>The response data, or null when there is no response.</returns>
        private List<ushort> GetResponseData(AdaptiveManagementResp response)
        {
            // A missing response yields null data, so result messages can carry null instead of a
            // list.
            if (response == null) return null;
            return response.Data;
        }

        /// <summary>
        /// Creates a list of string pins values based on the List of used <see cref="AdaptivePin"/> of a function block instance.
        /// Preserves the original order in the pins list.
        /// </summary>
        /// <param name="pins">List of used <see cref="AdaptivePin"/> of a function block instance.</param>
        /// <returns>A list of pin values.</returns>
        private List<double?> GetPinValues(IEnumerable<AdaptivePin> pins)
        {
            // A null pin list gives null instead of an empty list. Otherwise exactly one entry is
            // added per pin, in pin order, so indexes stay aligned with the pins.
            if (pins == null) return null;

            var pinValues = new List<double?>();
            foreach (var adaptivePin in pins)
            {
                // A pin that already has a numeric `Value` is used as it is. The raw-value
                // conversion below applies only when `Value` is null.
                var adaptivePinValue = adaptivePin.Value;
                if (adaptivePinValue != null)
                {
                    pinValues.Add(adaptivePin.Value);
                    continue;
                }

                var rawValueString = adaptivePin.RawValue.ToString(CultureInfo.CurrentUICulture);
                // `DisplayFormat` is the number of decimal places. Zeros are prepended until at
                // least one digit comes before the separator. For example, raw 1234 with 2
                // decimals gives `12.34`, and raw 5 with 3 decimals pads to `0005` and gives
                // `0.005`.
                if (adaptivePin.DisplayFormat > 0)
                {
                    var insertDecimalPoint = rawValueString.Length - adaptivePin.DisplayFormat;
                    while (insertDecimalPoint < 1)
                    {
                        rawValueString = "0" + rawValueString;
                        insertDecimalPoint++;
                    }
                    rawValueString = rawValueString.Insert(insertDecimalPoint, CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                }
                // The current UI culture is used for formatting, for the inserted separator and
                // for parsing, so the three agree. Text that fails to parse adds a null, which
                // keeps the pin's position in the list.
                if (double.TryParse(rawValueString, NumberStyles.Float, CultureInfo.CurrentUICulture, out var pinValue))
                {
                    pinValues.Add(pinValue);
                }
                else
                {
                    pinValues.Add(null);
                }
            }
            return pinValues;
        }

        /// <summary>
        /// Gets all the <see cref="global::Core.Lib.BaseClass.DriveParameterType"/> values that are not in the given list.
        /// </summary>
        /// <param name="driveParameterTypes">List of <see cref="global::Core.Lib.BaseClass.DriveParameterType"/> to leave out.</param>
        /// <returns>All the <see cref="global::Core.Lib.BaseClass.DriveParameterType"/> that are not included in the list.</returns>
        private List<global::Core.Lib.BaseClass.DriveParameterType> GetFilters(List<global::Core.Lib.BaseClass.DriveParameterType> driveParameterTypes)
        {
            // Returns every value of the enum that is not in the given list, ordered as
            // `Enum.GetValues` returns them. The list must not be null, because `Contains` is
            // called on it for each value.
            var notFilteredList = new List<global::Core.Lib.BaseClass.DriveParameterType>();

            foreach (DriveParameterType value in Enum.GetValues(typeof(DriveParameterType)))
            {
                if (!driveParameterTypes.Contains(value))
                {
                    notFilteredList.Add(value);
                }
            }
            return notFilteredList;
        }

        /// <summary>
        /// Data source used when the view reconnects.
        /// </summary>
        private object CreateReconnectDataSource()
        {
            // Backs the view's `ReconnectDataSource` callback set in `InitializeView`. The view
            // always receives null from it.
            return null;
        }

        /// <summary>
        /// Attached to each view's `ActivityChanged` in `InitializeView` and detached in
        /// `OnDriveItemUnregistered`. The handler itself does nothing.
        /// </summary>
        private void ViewActivityChanged(object sender, ContentActiveEventArgs e)
        {
        }

        /// <summary>
        /// Fired when the single parameter selection window needs to be shown.
        /// </summary>
        /// <param name="message"></param>
        private void OnSingleParameterSelectionWindowRequest(ParameterSelectionWindowRequestMessage message)
        {
            // The selection dialog is resolved from the Unity container. When it cannot be
            // resolved, the request ends without publishing anything.
            var dialog = Unity.UnityContainerExtensions.Resolve<DriveParameterSelectionViewModel>(_unityContainer);
            if (dialog == null) return;
            // The UI drive passed to the dialog comes from `_driveService`, while the parameter
            // type lookup further down uses `_server`.
            var uiDrive = _driveService.GetDrive(message.Channel, message.DriveNode);
            List<global::Core.Lib.BaseClass.DriveParameterType> selectedParameterTypes = null;
            int? selectedParameterAddress = null;

            if (message.BitVisible)
            {
                dialog.BitSelectionVisibility = true;
            }
            else
            {
                dialog.BitSelectionVisibility = false;
            }

            // When filtering is on, a `bool` target passes every parameter type except `Binary`,
            // and any other target passes every type except `Double`. When filtering is off, null
            // is passed.
            if (message.IsFilteringOn)
            {
                if (message.Type == typeof(bool))
                {
                    var notSelectedParameterTypes = new List<global::Core.Lib.BaseClass.DriveParameterType>() { global::Core.Lib.BaseClass.DriveParameterType.Binary };
                    selectedParameterTypes = GetFilters(notSelectedParameterTypes);
                }
                else
                {
                    var notSelectedParameterTypes = new List<global::Core.Lib.BaseClass.DriveParameterType>() { global::Core.Lib.BaseClass.DriveParameterType.Double };
                    selectedParameterTypes = GetFilters(notSelectedParameterTypes);
                }
            }

            // The dialog result is cast with `as`, so a cancelled dialog or a non-DTO result both
            // become null. `selectedParameterAddress` is only forwarded when a parameter was
            // actually chosen.
            var selectedParameter = dialog.ShowSingleParameterSelectionDialog(global::Core.Lib.Utils.Helpers.MainWindow,
                out selectedParameterAddress,
                uiDrive,
                selectedParameterTypes,
                false,
                null,
                message.CurrentAddress) as ParameterDTO;

            if (selectedParameter == null)
            {
                // An empty selection is published with a null parameter, address 0 and the
                // `Decimal` type, so the requester always receives an answer.
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.Decimal));
                return;
            }

            var drive = _server.GetDrive(message.Channel, message.DriveNode);
            // A missing drive or parameter source is logged and answered with the same empty
            // selection as a cancelled dialog.
            if (drive == null || drive.GetParameterSource() == null)
            {
                Logger.Instance.Error($"{nameof(NextGenApModule)}: OnSingleParameterSelectionWindowRequest drive not found");
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.Decimal));
                return;
            }

            // The parameter's view model is looked up by group and index so that the published
            // type comes from the drive's parameter, not from the DTO.
            var parameterVM = drive.GetParameterSource().GetParameterViewModel(selectedParameter.Group, selectedParameter.Index);

            // A missing view model or parameter also produces the empty selection.
            if (parameterVM == null || parameterVM.Parameter == null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.Decimal));
                return;
            }

            var selectedParameterType = parameterVM.Parameter.Type;

            Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, selectedParameter, selectedParameterAddress, selectedParameterType));
        }
    }
}
