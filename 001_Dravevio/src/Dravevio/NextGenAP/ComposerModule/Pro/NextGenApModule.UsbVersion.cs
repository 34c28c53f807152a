/*
 * Links drive navigation to a per-drive editor view and relays that view's requests to the drive.
 * Initialize registers a navigation entry and preloads assemblies. Opening a drive goes through
 * ConnectDrive: it checks the OS, the application version, the connection and the engine version,
 * then composes a view through MEF, wires drive events and opens a window. The first successful
 * open subscribes the module once to request messages on the shared Messager. Most handlers find
 * the drive's adaptive program by channel and node, call it or Server, and publish a result or an
 * UnsupportedDriveMessage; ViewDictionary holds per-drive view state until OnWindowClosed detaches
 * handlers and removes the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Core;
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
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.WindowManager;
using Core.UserControls.Dialogs;
using Core.Utils;
using Core.Utils.Interfaces;
using Unity;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    /// <summary>
    ///     Main module for NextGenAp
    /// </summary>
    [Microsoft.Practices.Prism.Modularity.ModuleDependency("RepositoryModule")]
    [Microsoft.Practices.Prism.Modularity.Module(ModuleName = "NextGenAp")]
    [Microsoft.Practices.Prism.Modularity.ModuleDependency("WindowManagerModule")]
    public partial class NextGenApModule : ModuleBase
    {
        /// <summary>
        /// These constants are used by role: ApplicationsDirectory is a suffix appended to
        /// AssemblyDirectory, the two search patterns filter files for preloading and MEF
        /// composition, the TranslationId values are keys passed to the localization provider, and
        /// the remaining ones are log texts.
        /// </summary>
        private const string ApplicationsDirectory = "[unreadable string 80]";
        private const string MissingParameterSourceMessage = "[unreadable string 126]";
        private const string ViewAssemblySearchPattern = "[unreadable string 430]";
        private const string ViewLoadErrorTitle = "[unreadable string 444]";
        private const string ViewLoadErrorMessage = "[unreadable string 466]";
        private const string PreloadSearchPattern = "[unreadable string 548]";
        private const string NextGenApInformationTranslationId = "[unreadable string 654]";
        private const string UnsupportedApplicationVersionTranslationId = "[unreadable string 742]";
        private const string DriveNotConnectedTranslationId = "[unreadable string 844]";
        private const string ErrorCaptionTranslationId = "[unreadable string 940]";
        private const string MissingVersionTranslationId = "[unreadable string 1004]";
        private const string UnsupportedApEngineVersionTranslationId = "[unreadable string 1106]";
        private const string LoadingTranslationId = "[unreadable string 1210]";

        public static string AssemblyDirectory
        {
            // GetExecutingAssembly reports the assembly of the method that runs it, so if this
            // getter were inlined into a caller in another assembly it could return that caller's
            // folder; NoInlining prevents that.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // CodeBase is a URI, so its path is unescaped (for example %20 becomes a space)
                // before the folder is taken; the result has no trailing separator, so callers
                // that append ApplicationsDirectory rely on the constant to supply one.
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path));
            }
        }

        /// <summary>
        /// USB connections skip the version checks in ConnectDrive and get a fixed device version
        /// there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UsbConnection()
        {
            return InstanceContainer.ConnectionOptions == ConnectionEnum.Usb;
        }

        /// <summary>
        /// The navigation entry is registered before the assemblies under the applications folder
        /// are preloaded, so it exists even if preloading is slow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            RegisterDriveNavigationItem();
            // The suffix is joined with plain concatenation, not Path.Combine, so any separator
            // must come from the constant itself.
            string applicationDirectory = AssemblyDirectory + ApplicationsDirectory;
            LoadAssemblies(applicationDirectory);
        }

        /// <summary>
        /// Passed to the window manager in ActivateDrivePanel as the state callback, so a window's
        /// saved state holds only the channel and drive node of its drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SerializedStateValue(int channel, int driveNode)
        {
            var viewModule = new NextGenApViewModule
            {
                DriveChannel = channel,
                DriveNode = driveNode
            };

            return ClassSerializer.Serialize(viewModule);
        }


        /// <summary>
        /// If the translation is missing or empty, no item is registered and itemName keeps its old
        /// value. Otherwise itemName receives the shown text, which UpdateDriveNavigationItemName
        /// later needs as the old name to rename the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddDriveNavigationItem(string translationId, ref string itemName, Action<string, int, int> callback)
        {
            string newItem = LocalizationProvider.GetTranslation(translationId);
            if (string.IsNullOrEmpty(newItem))
            {
                return;
            }

            DriveNavigationRegisterCallback.AddItemAndRegisterActionToAllDrives(translationId, newItem, callback);
            itemName = newItem;
        }

        /// <summary>
        /// The item is located by its current display text, so oldName must match what was last
        /// registered; an empty translation leaves both the item and oldName unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateDriveNavigationItemName(string translationId, ref string oldName)
        {
            var newName = LocalizationProvider.GetTranslation(translationId);
            if (!string.IsNullOrEmpty(newName))
            {
                DriveNavigationRegisterCallback.ChangeLanguage(oldName, newName);
                oldName = newName;
            }
        }

        /// <summary>
        /// No result is published when the drive has no open view or its view is inactive, so the
        /// requester gets nothing back in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActiveSequenceStateRequestMessageCallback(ActiveSequenceStateRequestMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var view = ViewDictionary.GetView(message.Channel, message.DriveNode);
            if (view == null || !view.IsActive)
            {
                return;
            }

            // A null response turns into a null payload through GetContentOfAdaptiveResponse.
            var resp = ap.WriteCommand(AdaptiveManagementCommands.GET_ACTIVESEQUENCE);

            Messager.Instance.Publish(new ActiveSequenceStateResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
        }

        /// <summary>
        /// The adaptive program is only used as a support check; the block definition file itself
        /// is read through Server using the drive id and file id from the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BlockDefinitionFileReadingRequestMessageCallback(BlockDefinitionFileReadingRequestMessage message)
        {
            byte[] data = null;
            int lansara = 0;
            if (GetAdaptiveProgram(message.Channel, message.DriveNode) != null)
            {
                // Server.ReadFile fills data through the ref argument and returns a status code,
                // which is forwarded unchanged with the data.
                lansara = Server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApBlockFileId, ref data);
            }
            else
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }
            Messager.Instance.Publish(new BlockDefinitionFileReadMessage(message.Channel, message.DriveNode, lansara, data));
        }

        /// <summary>
        /// Collects the current pin values of each requested block into a dictionary keyed by block
        /// id and publishes them in one result message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BlockIoValueRequestMessageCallback(BlockIoValueRequestMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var view = ViewDictionary.GetView(message.Channel, message.DriveNode);
            if (view == null || !view.IsActive)
            {
                return;
            }

            // BlockIds must be distinct, because a repeated id makes Dictionary.Add throw.
            var dictionary = new Dictionary<uint, List<double?>>();
            foreach (var blockid in message.BlockIds)
            {
                // Activity is rechecked for each block, so a view that becomes inactive partway
                // through ends the request with no result published.
                if (!view.IsActive)
                {
                    return;
                }

                // The message's pin type is cast through int into the adaptive enum, so the two
                // enums must share numeric values.
                var pins = ap.AdaptiveBlockConnections(
                    (AdaptivePinType)(int)message.PinType, blockid);

                dictionary.Add(blockid, GetValues(pins));
            }

            Messager.Instance.Publish(new BlockIoValueResultMessage(message.Channel, message.DriveNode, message.PinType, message.BlockIds, dictionary));
        }

        /// <summary>
        /// A drive that is missing or not an IOpcDrive is reported as NONPROTECTED; only a Locked
        /// user-lock state on the adaptive-program bit gives PROTECTED.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ApProgramProtectionStatus GetApProgramProtectionStatus(int channel, int driveNode)
        {
            var drive = Server.GetDrive(channel, driveNode) as IOpcDrive;
            if (drive == null)
            {
                return ApProgramProtectionStatus.NONPROTECTED;
            }

            if (UserLockStateManager.GetUserLockState(drive, UserLockBits.AdaptiveProgram) == UserLockState.Locked)
            {
                return ApProgramProtectionStatus.PROTECTED;
            }

            return ApProgramProtectionStatus.NONPROTECTED;
        }

        /// <summary>
        /// Undoes what SubscribeEvents attached for the drive of the closed window, then forgets
        /// the view, so the next ConnectDrive for that drive composes a new view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosed(Guid windowId)
        {
            // Each lookup is guarded separately, so handlers that can still be reached are
            // detached even when the repository, view or server is unavailable.
            if (ViewDictionary == null)
            {
                return;
            }

            var driveItem = ViewDictionary.GetDriveItem(windowId) as DriveItem;
            if (driveItem == null)
            {
                return;
            }

            if (Repository != null)
            {
                var driveParameterSource = Repository.Load(driveItem.Channel, driveItem.DriveNode) as IDriveParameterSource;
                if (driveParameterSource != null)
                {
                    driveParameterSource.ConnectionChanged -= DriveConnectedStateChanged;
                }
            }

            var view = ViewDictionary.GetView(driveItem.Channel, driveItem.DriveNode);
            if (view != null)
            {
                view.ActivityChanged -= NextGenAp_ActivityChanged;
            }

            if (Server != null)
            {
                var drive = Server.GetDrive(driveItem.Channel, driveItem.DriveNode) as IOpcDrive;
                if (drive != null)
                {
                    drive.Notification -= Server_DriveNotification;
                }
            }

            // Removal comes last, because the detach steps above look the view up through the
            // dictionary.
            ViewDictionary.RemoveView(windowId);
        }

        /// <summary>
        /// Handles connection changes reported by the drive's parameter source; Connect events
        /// carry IsConnected, while Disconnect and Reconnect are handled as separate event types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveConnectedStateChanged(object sender, ConnectionChangedEventArgs args)
        {
            var view = ViewDictionary.GetView(args.Channel, args.Node);
            // This runs first for any Connect event, so the view's activity follows the connected
            // flag before the matching message below is published.
            if (view != null && args.EventType == ConnectionEventType.Connect)
            {
                view.IsActive = args.IsConnected;
            }

            if (args.IsConnected && args.EventType == ConnectionEventType.Connect)
            {
                var driveParameterSource = Repository.Load(args.Channel, args.Node) as IDriveParameterSource;
                // On reconnection the engine version comes from the stored drive properties, not
                // from device info as in ConnectDrive.
                uint apEngineVersion = driveParameterSource.DriveProperties.APEngineVersion;
                object deviceVersion = null;
                int dataLength = 0;
                // If no device info is returned, deviceVersion stays null and the message carries
                // a null version; no USB override is applied here.
                Server.GetDeviceInfoData(args.Channel, args.Node, DevInfoCode.NGAP_V_DEV, ref deviceVersion, ref dataLength);
                Messager.Instance.Publish(new DriveConnectedMessage(args.DriveName, args.Channel, args.Node,
                    apEngineVersion, deviceVersion == null ? (uint?)null : Convert.ToUInt32(deviceVersion), UsbConnection())
                {
                    DriveProperties = driveParameterSource.DriveProperties
                });
                return;
            }

            // A Connect event with IsConnected false reports a lost connection; the view stays
            // registered.
            if (!args.IsConnected && args.EventType == ConnectionEventType.Connect)
            {
                Messager.Instance.Publish(new DriveDisconnectedMessage(args.Channel, args.Node));
                return;
            }

            // A Disconnect saves the open program of a MainView and then closes its window.
            if (args.EventType == ConnectionEventType.Disconnect)
            {
                var avm = view as MainView;
                if (avm != null)
                {
                    avm.SaveFile();
                }

                var driveViewModel = GenericWindowsViewModel as WindowManagerViewModel;
                if (driveViewModel != null)
                {
                    // The window id is built from ModuleName plus the drive name, the same key
                    // used by AddView and ActivateDrivePanel, so it resolves to this drive's
                    // window.
                    var projectGuid = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + args.DriveName);
                    driveViewModel.CloseWindow(projectGuid);
                }

                return;
            }

            // A Reconnect only refreshes the write-lock state; view activity and connection
            // messages are left unchanged.
            if (args.EventType == ConnectionEventType.Reconnect)
            {
                UpdateFileProtection(args.Channel, args.Node);
            }
        }

        /// <summary>
        /// Opens the single-parameter picker and answers with a DriveParameterSelectedMessage; each
        /// path after the dialog replies, with a null parameter, bit index 0 and UNDEFINED type on
        /// cancel or failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParameterSelectionWindowRequestMessageCallback(ParameterSelectionWindowRequestMessage message)
        {
            var selectionViewModel = Container.Resolve<DriveParameterSelectionViewModel>();
            // When the view model cannot be resolved the request gets no reply.
            if (selectionViewModel == null)
            {
                return;
            }

            var drive = DriveService.GetDrive(message.Channel, message.DriveNode);
            List<DriveParameterType> hiddenGroups = null;
            selectionViewModel.BitSelectionVisibility = message.BitVisible;

            // With filtering on, a bool target hides every group except AP_BIT_GROUP, and any
            // other type hides every group except AP_VALUE_GROUP.
            if (message.IsFilteringOn)
            {
                if (message.Type == typeof(bool))
                {
                    hiddenGroups = GetUnreleasedParameterGroups(new List<DriveParameterType> { DriveParameterType.AP_BIT_GROUP });
                }
                else
                {
                    hiddenGroups = GetUnreleasedParameterGroups(new List<DriveParameterType> { DriveParameterType.AP_VALUE_GROUP });
                }
            }

            int? bitIndex = null;
            // The dialog fills bitIndex through the ref argument when the user picks a bit, and
            // CurrentAddress is passed for the dialog's starting selection.
            var selectedParameter = selectionViewModel.ShowSingleParameterSelectionDialog(Helpers.MainWindow, ref bitIndex, drive, hiddenGroups, false, null, message.CurrentAddress) as ParameterDTO;
            if (selectedParameter == null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.UNDEFINED));
                return;
            }

            var opcDrive = Server.GetDrive(message.Channel, message.DriveNode) as IOpcDrive;
            // The parameter type comes from the drive's parameter source, so a drive without one
            // cannot give a typed result and is logged as an error.
            if (opcDrive == null || opcDrive.GetParameterSource() == null)
            {
                Logger.Instance.Error(MissingParameterSourceMessage);
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.UNDEFINED));
                return;
            }

            var parameterViewModel = opcDrive.GetParameterSource().GetParameterViewModel(selectedParameter.Group, selectedParameter.Index);
            if (parameterViewModel == null || parameterViewModel.Parameter == null)
            {
                Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, null, 0, DriveParameterType.UNDEFINED));
                return;
            }

            // On success the reply carries the chosen parameter, the bit index from the dialog
            // (which may be null) and the parameter's type.
            Messager.Instance.Publish(new DriveParameterSelectedMessage(message.Channel, message.DriveNode, selectedParameter, bitIndex, parameterViewModel.Parameter.Type));
        }

        /// <summary>
        /// Sends ENDEDITMODE with a single zero argument and forwards the drive's response data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndEditModeMessageCallback(EndEditModeMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = ap.WriteCommand(AdaptiveManagementCommands.ENDEDITMODE, new ushort[] { 0 });

            Messager.Instance.Publish(new EndEditModeResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
        }

        /// <summary>
        /// A protected program is answered from here with a fixed status list, without querying the
        /// drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EngineStatusMessageCallback(EngineStatusMessage message)
        {
            if (GetApProgramProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.PROTECTED)
            {
                Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, new List<ushort> { 16, 0 }));
                return;
            }

            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // Only unprotected drives reach the engine status query.
            var resp = ap.WriteCommand(AdaptiveManagementCommands.GET_ENGINESTATUS);

            Messager.Instance.Publish(new EngineStatusResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
        }

        /// <summary>
        /// Sends ERASEPROGRAM to the adaptive program and forwards the response data; a drive
        /// without an adaptive program gets an UnsupportedDriveMessage instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EraseProgramMessageCallback(EraseProgramMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = ap.WriteCommand(AdaptiveManagementCommands.ERASEPROGRAM);

            Messager.Instance.Publish(new EraseProgramResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
        }

        /// <summary>
        /// Returns null when the server has no IOpcDrive for the address; this null is what the
        /// message handlers treat as an unsupported drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AdaptiveProgram GetAdaptiveProgram(int channel, int driveNode)
        {
            var drive = Server.GetDrive(channel, driveNode) as IOpcDrive;
            if (drive == null)
            {
                return null;
            }

            return drive.GetAdaptiveProgram();
        }

        /// <summary>
        /// Returns the parameter groups that are not contained in the given groups and therefore
        /// shouldn't be displayed, when filtering is on.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<DriveParameterType> GetUnreleasedParameterGroups(List<DriveParameterType> releasedParameterGroups)
        {
            var unreleasedParameterGroups = new List<DriveParameterType>();

            // Every value of DriveParameterType not listed is returned, for example with {
            // AP_BIT_GROUP } the result holds every other group, which the dialog then hides.
            foreach (DriveParameterType parameterGroup in Enum.GetValues(typeof(DriveParameterType)).Cast<DriveParameterType>())
            {
                if (!releasedParameterGroups.Contains(parameterGroup))
                {
                    unreleasedParameterGroups.Add(parameterGroup);
                }
            }

            return unreleasedParameterGroups;
        }

        /// <summary>
        /// Turns each pin into a double, keeping Value when set and otherwise rebuilding a decimal
        /// from RawValue and DisplayFormat; a null pins list gives null rather than an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<double?> GetValues(IEnumerable<AdaptivePin> pins)
        {
            if (pins == null)
            {
                return null;
            }

            var ret = new List<double?>();

            foreach (var pin in pins)
            {
                var value = pin.Value;
                if (value.HasValue)
                {
                    ret.Add(pin.Value);
                }
                else
                {
                    // The raw value is formatted and parsed back with the same culture, so the
                    // decimal separator inserted below is the one TryParse expects.
                    var str = pin.RawValue.ToString(CultureInfo.CurrentUICulture);

                    // DisplayFormat is the number of digits after the decimal point, and zero
                    // leaves the text unchanged.
                    if (pin.DisplayFormat > 0)
                    {
                        // Zeros are prepended until at least one digit stands before the
                        // separator. For example, raw 5 with format 3 gives length -2, becomes
                        // "0005" with length 1, and then "0.005"; raw 12345 with format 2 gives
                        // "123.45".
                        var length = str.Length - pin.DisplayFormat;
                        for (; length < 1; length++)
                        {
                            str = "0" + str;
                        }

                        str = str.Insert(length, CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                    }

                    double d;
                    // Text that does not parse adds a null entry, so the list stays index-aligned
                    // with the pins.
                    if (double.TryParse(str, NumberStyles.Float, CultureInfo.CurrentUICulture, out d))
                    {
                        ret.Add(d);
                    }
                    else
                    {
                        ret.Add(null);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Lets result messages carry a null payload when the drive returned no response object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ushort> GetContentOfAdaptiveResponse(AdaptiveManagementResp resp)
        {
            if (resp == null)
            {
                return null;
            }

            return resp.Data;
        }

        /// <summary>
        /// Publishes the current protection status; exceptions are caught and logged so they do not
        /// escape the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_SampledInformationChanged(int channel, int driveNode)
        {
            try
            {
                var status = GetApProgramProtectionStatus(channel, driveNode);

                Messager.Instance.Publish(new ApProgramProtectionChangedMessage(channel, driveNode, status));
            }
            catch (Exception ex)
            {
                string myString = "Exception ex:" + ex.ToString() + " StackTrace";
                Logger.Instance.Error(ex.GetType(), myString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_DriveNotification(object sender, DriveNotificationEventArgs e)
        {
            // Only user-lock changes matter here; they refresh both the protection status and the
            // write-lock state.
            if (e.Notification.UserLockStateChanged)
            {
                Server_SampledInformationChanged(e.Channel, e.Node);
                UpdateFileProtection(e.Channel, e.Node);
            }
        }

        /// <summary>
        /// Publishes whether the accessibility service allows writing to the drive; a missing
        /// server, drive or service publishes nothing, and exceptions are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFileProtection(int channel, int driveNode)
        {
            try
            {
                var writeableDrive = Server?.GetDrive(channel, driveNode) as IOpcDrive;

                if (writeableDrive == null || AccessibilityService == null)
                {
                    return;
                }

                var writingAllowed = AccessibilityService.CanWriteToDrive(writeableDrive);

                Messager.Instance.Publish(new DriveWritingLockMessage(channel, driveNode, writingAllowed));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.GetType(), ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddView(string driveName, int channel, int driveNode)
        {
            // An existing view leaves the dictionary untouched and returns false.
            if (ViewDictionary.GetView(channel, driveNode) != null)
            {
                return false;
            }

            // The localization source directory is pointed at the Locales folder beside the
            // assembly before the view is composed.
            string localizationDirectory = Path.Combine(AssemblyDirectory, "Locales\\");
            LocalizationManager.UpdateLanguageSourceDirectory(localizationDirectory);

            string applicationDirectory = AssemblyDirectory + ApplicationsDirectory;
            // Each call builds a new MEF container over the applications folder, so each drive
            // gets its own view instance.
            var container = new CompositionContainer(new AggregateCatalog
            {
                Catalogs = { new DirectoryCatalog(applicationDirectory, ViewAssemblySearchPattern) }
            });
            var windowGuid = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + driveName);

            try
            {
                // GetExport requires exactly one matching IView export in the catalog; zero or
                // several make MEF throw.
                ViewDictionary.AddView(channel, driveNode, windowGuid, container.GetExport<IView>().Value);
            }
            catch (ReflectionTypeLoadException)
            {
                // Type-load failures are logged with the view error texts and then rethrown, so
                // ConnectDrive stops before any events are wired.
                ModuleLogger.Error(ViewLoadErrorTitle, GetType(), ViewLoadErrorMessage);
                throw;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAssemblies(string directory)
        {
            // Files matching the pattern are collected from all subfolders, and duplicates by path
            // are removed through PathComparer.
            var files = new DirectoryInfo(directory).GetFiles(PreloadSearchPattern, SearchOption.AllDirectories)
                .Select(file => file.FullName)
                .Distinct(new PathComparer())
                .ToList();

            foreach (var file in files)
            {
                try
                {
                    // A file that fails to load is skipped and the rest are still loaded.
                    Assembly.LoadFrom(file);
                }
                catch
                {
                }
            }

            // After the files, the WPF assembly that defines System.Windows.Clipboard is loaded by
            // its full name.
            Assembly.Load(typeof(System.Windows.Clipboard).Assembly.FullName);
        }

        /// <summary>
        /// The language is switched first so the lookup in UpdateDriveNavigationItemName returns
        /// text in the new language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            LocalizationManager.UpdateLanguage(e.Language);
            UpdateDriveNavigationItemName(NextGenApConstants.NextGenApDriveNavigationTranslationId, ref nextGenApItemName);
        }

        /// <summary>
        /// A navigation click always asks ConnectDrive to bring the view to the front.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveNavigationCallback(string driveName, int channel, int driveNode)
        {
            ConnectDrive(driveName, channel, driveNode, true);
        }

        /// <summary>
        /// Each check that fails shows a message box and returns without creating a view. Order: OS
        /// major version below 6, application 1.x below 1.9, drive not connected, no version data,
        /// unsupported engine version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectDrive(string driveName, int channel, int driveNode, bool showView)
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                System.Windows.MessageBox.Show(
                    FactoryInstanceContainer.Localization.GetTranslation(NextGenApInformationTranslationId),
                    FactoryInstanceContainer.Localization.GetTranslation(NextGenApInformationTranslationId),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            // Only major version 1 is checked, so for example 1.8 is refused while 2.0 passes.
            Version applicationVersion = Helpers.VersionInformation;
            if (applicationVersion.Major == 1 && applicationVersion.Minor < 9)
            {
                System.Windows.MessageBox.Show(
                    FactoryInstanceContainer.Localization.GetTranslation(UnsupportedApplicationVersionTranslationId),
                    FactoryInstanceContainer.Localization.GetTranslation(NextGenApInformationTranslationId),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            if (!Server.DriveConnected(channel, driveNode))
            {
                System.Windows.MessageBox.Show(
                    FactoryInstanceContainer.Localization.GetTranslation(DriveNotConnectedTranslationId),
                    FactoryInstanceContainer.Localization.GetTranslation(ErrorCaptionTranslationId),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            // dataLength is shared by both device-info reads and is not used afterwards.
            object apEngineData = null;
            object deviceData = null;
            int dataLength = 0;

            // Any conversion failure, including unsupported data types, sets the version to 0,
            // which the checks below treat as missing.
            Server.GetDeviceInfoData(channel, driveNode, DevInfoCode.NGAP_V_ENGINE, ref apEngineData, ref dataLength);
            uint apEngineVersion;
            try
            {
                apEngineVersion = Convert.ToUInt32(apEngineData);
            }
            catch
            {
                apEngineVersion = 0u;
            }

            Server.GetDeviceInfoData(channel, driveNode, DevInfoCode.NGAP_V_DEV, ref deviceData, ref dataLength);
            uint deviceVersion;
            try
            {
                deviceVersion = Convert.ToUInt32(deviceData);
            }
            catch
            {
                deviceVersion = 0u;
            }

            // Both versions being 0 counts as missing version data, but only for non-USB
            // connections.
            if (!UsbConnection() && deviceVersion == 0u && apEngineVersion == 0u)
            {
                System.Windows.MessageBox.Show(
                    FactoryInstanceContainer.Localization.GetTranslation(MissingVersionTranslationId),
                    FactoryInstanceContainer.Localization.GetTranslation(NextGenApInformationTranslationId),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            // The engine version is checked against Constants.SupportedApEngineVersions, and its
            // major and minor bytes are shown in the formatted error text.
            if (!UsbConnection() && !BinaryHelper.IsVersionSupported(Constants.SupportedApEngineVersions, apEngineVersion))
            {
                byte major = BinaryHelper.GetMajor(apEngineVersion);
                byte minor = BinaryHelper.GetMinor(apEngineVersion);
                System.Windows.MessageBox.Show(
                    string.Format(FactoryInstanceContainer.Localization.GetTranslation(UnsupportedApEngineVersionTranslationId), major, minor),
                    FactoryInstanceContainer.Localization.GetTranslation(ErrorCaptionTranslationId),
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            // USB connections replace the device version with a fixed value before it is
            // published.
            if (UsbConnection())
            {
                deviceVersion = 16777216u;
            }

            // An existing view is only brought forward when asked; no subscriptions or
            // DriveConnectedMessage follow in that case.
            if (ViewDictionary.GetView(channel, driveNode) != null)
            {
                if (showView)
                {
                    ActivateDrivePanel(driveName, channel, driveNode);
                }

                return;
            }

            // AddView rethrows type-load errors, so event wiring only happens after a view was
            // created.
            bool viewAdded = AddView(driveName, channel, driveNode);
            SubscribeEvents(channel, driveNode, viewAdded);

            // The module-wide flag makes these subscriptions happen once, for all drives; each
            // handler uses the channel and drive node in the message to find its drive.
            if (!messagesSubscribed)
            {
                Messager.Instance.Subscribe<BlockDefinitionFileReadingRequestMessage>(BlockDefinitionFileReadingRequestMessageCallback);
                Messager.Instance.Subscribe<UnlockPasswordMessage>(UnlockPasswordMessageCallback);
                Messager.Instance.Subscribe<ProgramFileReadingRequestMessage>(ReadFileMessageCallback);
                Messager.Instance.Subscribe<ProgramFileWritingRequestMessage>(WriteFileMessageCallback);
                Messager.Instance.Subscribe<EngineStatusMessage>(EngineStatusMessageCallback);
                Messager.Instance.Subscribe<RequestEditModeMessage>(RequestEditModeMessageCallback);
                Messager.Instance.Subscribe<EndEditModeMessage>(EndEditModeMessageCallback);
                Messager.Instance.Subscribe<RequestRunningModeMessage>(RequestRunningModeMessageCallback);
                Messager.Instance.Subscribe<EraseProgramMessage>(EraseProgramMessageCallback);
                Messager.Instance.Subscribe<BlockIoValueRequestMessage>(BlockIoValueRequestMessageCallback);
                Messager.Instance.Subscribe<ActiveSequenceStateRequestMessage>(ActiveSequenceStateRequestMessageCallback);
                Messager.Instance.Subscribe<ParameterSelectionWindowRequestMessage>(ParameterSelectionWindowRequestMessageCallback);
                messagesSubscribed = true;
            }

            // The window opens after subscriptions exist, so the view's first requests have
            // handlers.
            if (showView)
            {
                ActivateDrivePanel(driveName, channel, driveNode);
            }

            // The connected message goes out last, after the view, events and window are in place,
            // and carries the checked versions, the USB flag and the drive properties.
            var driveParameterSource = Repository.Load(channel, driveNode) as IDriveParameterSource;
            Messager.Instance.Publish(new DriveConnectedMessage(driveName, channel, driveNode, apEngineVersion, deviceVersion, UsbConnection())
            {
                DriveProperties = driveParameterSource.DriveProperties
            });
        }

        /// <summary>
        /// A protected program is answered with status 8 and no data, without reading from the
        /// drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadFileMessageCallback(ProgramFileReadingRequestMessage message)
        {
            if (GetApProgramProtectionStatus(message.Channel, message.DriveNode) == ApProgramProtectionStatus.PROTECTED)
            {
                Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, 8, null));
                return;
            }

            byte[] data = null;
            int lansara = 0;
            // As with block definitions, the adaptive program only confirms support; Server reads
            // the file into data and returns a status code.
            if (GetAdaptiveProgram(message.Channel, message.DriveNode) != null)
            {
                lansara = Server.ReadFile(message.Channel, message.DriveNode, message.DriveId, message.ApFileId, ref data);
            }
            else
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }
            Messager.Instance.Publish(new ProgramFileReadMessage(message.Channel, message.DriveNode, lansara, data));
        }

        /// <summary>
        /// Writes the message data through Server and publishes the returned status; drives without
        /// an adaptive program get an UnsupportedDriveMessage instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteFileMessageCallback(ProgramFileWritingRequestMessage message)
        {
            if (GetAdaptiveProgram(message.Channel, message.DriveNode) == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            // The third argument is passed as a fixed 0.
            var lansara = Server.WriteFile(message.Channel, message.DriveNode, 0, message.DriveId, message.ApFileId, message.Data);
            Messager.Instance.Publish(new ProgramFileWrittenMessage(message.Channel, message.DriveNode, lansara));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private object LoadQuickStart()
        {
            return null;
        }

        /// <summary>
        /// Sends STARTEDITMODE and forwards the drive's response data, or a null payload if none
        /// came back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestEditModeMessageCallback(RequestEditModeMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = ap.WriteCommand(AdaptiveManagementCommands.STARTEDITMODE);

            Messager.Instance.Publish(new RequestEditModeResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
        }

        /// <summary>
        /// Sends STARTRUNMODE and forwards the response data the same way as the edit-mode request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestRunningModeMessageCallback(RequestRunningModeMessage message)
        {
            var ap = GetAdaptiveProgram(message.Channel, message.DriveNode);
            if (ap == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            var resp = ap.WriteCommand(AdaptiveManagementCommands.STARTRUNMODE);

            Messager.Instance.Publish(new RequestRunningModeResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));

        }
        /// <summary>
        /// Wires a newly added view to its drive and sets up the view; the drive handlers are only
        /// attached when viewAdded is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeEvents(int channel, int driveNode, bool viewAdded)
        {
            if (viewAdded)
            {
                var driveParameterSource = Repository.Load(channel, driveNode) as IDriveParameterSource;
                // Removing before adding keeps a single handler attached if the same source is
                // wired again.
                driveParameterSource.ConnectionChanged -= DriveConnectedStateChanged;
                driveParameterSource.ConnectionChanged += DriveConnectedStateChanged;

                var drive = Server.GetDrive(channel, driveNode) as IOpcDrive;
                drive.Notification -= Server_DriveNotification;
                drive.Notification += Server_DriveNotification;

                UpdateFileProtection(channel, driveNode);
            }

            // A loading dialog is shown while the view is set up and closed at the end.
            string text = FactoryInstanceContainer.Localization.GetTranslation(LoadingTranslationId);
            FactoryInstanceContainer.ProgressDialog.Show(text, System.Windows.Visibility.Hidden, false, System.Windows.Visibility.Hidden);

            // The view is expected to exist here; ConnectDrive only calls this after AddView.
            var view = ViewDictionary.GetView(channel, driveNode);
            view.IsActive = true;

            view.ModuleName = ModuleName;
            // The view's reconnect hook calls Reconnect on this module.
            view.ReconnectDataSource = Reconnect;
            view.Dispose = () => null;

            // This handler is detached again in OnWindowClosed.
            view.ActivityChanged += NextGenAp_ActivityChanged;

            FactoryInstanceContainer.ProgressDialog.Close();
        }

        /// <summary>
        /// Registers the NextGenAp entry for all drives, with DriveNavigationCallback as its
        /// action, and stores the shown text in nextGenApItemName for later renames.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterDriveNavigationItem()
        {
            AddDriveNavigationItem(NextGenApConstants.NextGenApDriveNavigationTranslationId, ref nextGenApItemName, DriveNavigationCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateDrivePanel(string driveName, int channel, int driveNode)
        {
            // The window title appends the drive address to the translated item name, for example
            // channel 1 and node 3 add "Drive[1][3] ".
            string drivePosition = $"Drive[{channel}][{driveNode}] ";
            var windowGuid = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + driveName);
            string nextGenAp = FactoryInstanceContainer.Localization.GetTranslation(NextGenApConstants.NextGenApDriveNavigationTranslationId) + drivePosition;
            var nextGenApView = ViewDictionary.GetView(channel, driveNode);

            // The view is looked up once here and captured by the lambda, and OnWindowClosed is
            // registered so closing the window tears down the drive's state.
            GenericWindowsViewModel.Activate(windowGuid, nextGenAp, ModuleName, () => SerializedStateValue(channel, driveNode),
                    () => nextGenApView, OnWindowClosed);
        }

        /// <summary>
        /// Sends UNLOCK_BY_PASSWORD to the drive. A failed program lookup is logged and handled
        /// like an unsupported drive, and a failed command is logged with no result published.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnlockPasswordMessageCallback(UnlockPasswordMessage message)
        {
            AdaptiveProgram adaptiveProgram = null;
            try
            {
                adaptiveProgram = GetAdaptiveProgram(message.Channel, message.DriveNode);
            }
            catch (Exception ex)
            {
                string myString = LocalizationManager.Instance[this, "NextGenApModule.UnlockPasswordMessageCallback"];
                Logger.Instance.Error(ex.GetType(), myString);
            }
            if (adaptiveProgram == null)
            {
                Messager.Instance.Publish(new UnsupportedDriveMessage(message.Channel, message.DriveNode));
                return;
            }

            try
            {
                AdaptiveManagementResp resp = adaptiveProgram.WriteCommand(AdaptiveManagementCommands.UNLOCK_BY_PASSWORD);

                Messager.Instance.Publish(new UnlockPasswordResultMessage(message.Channel, message.DriveNode, GetContentOfAdaptiveResponse(resp)));
            }
            catch (Exception ex)
            {
                string myString = LocalizationManager.Instance[this, "NextGenApModule.UnlockPasswordMessageCallback"];
                Logger.Instance.Error(ex.GetType(), myString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextGenAp_ActivityChanged(object sender, ContentActiveEventArgs e)
        {
        }

        /// <summary>
        /// Assigned to each view's ReconnectDataSource in SubscribeEvents and returns whatever
        /// LoadQuickStart returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object Reconnect()
        {
            return LoadQuickStart();
        }
    }
}
