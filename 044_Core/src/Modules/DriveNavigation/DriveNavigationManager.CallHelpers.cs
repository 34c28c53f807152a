/*
 * Gathers static helpers that let DriveNavigationManager work through untyped object references.
 * Most of them cast their arguments to a concrete drive, service, thread, collection, settings,
 * logger or dialog type and then make one call, read or write. No helper keeps state of its own;
 * shared state lives behind what they reach, such as the process-wide connection options, closing
 * flag and monitor module instance. Results come back as primitives or as further objects that
 * feed other helpers, so reading a channel address takes a chain: drive, then properties, then
 * address. A wrong runtime type throws InvalidCastException at the cast, and a null target fails
 * at the member access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Properties;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;

namespace Core.Modules.DriveNavigation
{
    /// <summary>
    /// Class is responsible for handling the <see cref="IDriveNavigationDrive"/>.
    /// It receives callback calls via <see cref="IDriveNavigationRegisterCallback"/> methods from the drives.
    /// </summary>
    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        /// <summary>
        /// The argument must be an IDriveService; any other object throws InvalidCastException
        /// before StopActiveDrive is reached.
        /// </summary>
        internal static void DriveServiceStopActiveDrive(object driveService)
        {
            ((IDriveService)driveService).StopActiveDrive();
        }

        /// <summary>
        /// Both arguments are cast separately, so deviceDrive must implement IDeviceDrive; a null
        /// deviceDrive passes the cast unchanged.
        /// </summary>
        internal static object DriveServiceGetUiBluetoothDrive(object driveService, object deviceDrive)
        {
            return ((IDriveService)driveService).GetUiBluetoothDrive((IDeviceDrive)deviceDrive);
        }

        /// <summary>
        /// Writes the static connection setting on InstanceContainer, which GetConnectionOptions
        /// reads back, so the two helpers share that one value.
        /// </summary>
        internal static void SetConnectionOptions(ConnectionEnum value)
        {
            Core.Utils.InstanceContainer.ConnectionOptions = value;
        }

        /// <summary>
        /// Only a Collection&lt;IDriveNavigationDrive&gt; or a subclass of it is accepted; a
        /// List&lt;IDriveNavigationDrive&gt; is not a Collection&lt;T&gt; and throws
        /// InvalidCastException.
        /// </summary>
        internal static void ClearDriveCollection(object drives)
        {
            ((Collection<IDriveNavigationDrive>)drives).Clear();
        }

        internal static void DriveServiceDisconnect(object driveService)
        {
            ((IDriveService)driveService).Disconnect();
        }

        internal static void Fb14DriveServiceClear(object fb14DriveService)
        {
            ((IFb14DriveService)fb14DriveService).Clear();
        }

        internal static void AbortThread(object thread)
        {
            ((Thread)thread).Abort();
        }

        internal static bool DriveServiceRefreshDriveLimitStatus(object driveService)
        {
            return ((IDriveService)driveService).RefreshDriveLimitStatus();
        }

        /// <summary>
        /// message and text are cast to string, so null passes through but any other object throws;
        /// type goes as is to the typed Debug overload.
        /// </summary>
        internal static void LoggerDebugWithType(object logger, object message, Type type, object text)
        {
            ((ICustomLogger)logger).Debug((string)message, type, (string)text);
        }

        internal static object GetActionParameter1(object driveItem)
        {
            return ((IDriveNavigationDriveItem)driveItem).ActionParameter1;
        }

        internal static int GetCallbackType(object driveItem)
        {
            return ((IDriveNavigationDriveItem)driveItem).CallbackType;
        }

        /// <summary>
        /// Meant as the provider for FormatString, so numbers format the same way whatever the
        /// user's regional settings are.
        /// </summary>
        internal static object GetInvariantCulture()
        {
            return CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// With the invariant culture, format "{0}:{1}" and arguments 1.5 and 2 give "1.5:2", not
        /// "1,5:2". Placeholders may only use indexes 0 and 1, because a {2} throws
        /// FormatException.
        /// </summary>
        internal static object FormatString(object provider, object format, object arg0, object arg1)
        {
            return string.Format((IFormatProvider)provider, (string)format, arg0, arg1);
        }

        internal static ConnectionEnum GetConnectionOptions()
        {
            return Core.Utils.InstanceContainer.ConnectionOptions;
        }

        internal static void DriveServiceForceBluetoothDrivesRefresh(object driveService)
        {
            ((IDriveService)driveService).ForceBluetoothDrivesRefresh();
        }

        /// <summary>
        /// A background thread does not keep the process alive, so it ends with the application
        /// rather than holding shutdown open.
        /// </summary>
        internal static void SetThreadIsBackground(object thread, bool isBackground)
        {
            ((Thread)thread).IsBackground = isBackground;
        }

        internal static void SetThreadName(object thread, object name)
        {
            ((Thread)thread).Name = (string)name;
        }

        /// <summary>
        /// Set IsBackground and Name through the helpers above before this call. Starting the same
        /// thread a second time throws ThreadStateException.
        /// </summary>
        internal static void StartThread(object thread)
        {
            ((Thread)thread).Start();
        }

        internal static void DriveServiceReBrowseDrive(object driveService, int channel, int nodeAddress)
        {
            ((IDriveService)driveService).ReBrowseDrive(channel, nodeAddress);
        }

        /// <summary>
        /// A null action throws NullReferenceException from Invoke.
        /// </summary>
        internal static void InvokeAction(object action)
        {
            ((Action)action).Invoke();
        }

        /// <summary>
        /// Returns the shared application settings object that GetBluetoothConnection expects as
        /// its argument.
        /// </summary>
        internal static object GetDefaultSettings()
        {
            return Settings.Default;
        }

        internal static bool GetBluetoothConnection(object settings)
        {
            return ((Settings)settings).BluetoothConnection;
        }

        internal static void LoggerDebug(object logger, object message)
        {
            ((ICustomLogger)logger).Debug((string)message);
        }

        internal static object GetCurrentThread()
        {
            return Thread.CurrentThread;
        }

        internal static int GetManagedThreadId(object thread)
        {
            return ((Thread)thread).ManagedThreadId;
        }

        /// <summary>
        /// Gives the same count as CountUiDrives. Both accept only a List&lt;IUiDrive&gt;, not
        /// other list types.
        /// </summary>
        internal static int GetUiDriveListCount(object drives)
        {
            return ((List<IUiDrive>)drives).Count;
        }

        internal static object DriveServiceGetActiveDrive(object driveService)
        {
            return ((IDriveService)driveService).GetActiveDrive();
        }

        internal static object DriveServiceChangeActiveDrive(object driveService, int channel, int nodeAddress)
        {
            return ((IDriveService)driveService).ChangeActiveDrive(channel, nodeAddress);
        }

        /// <summary>
        /// Passes value straight to the drive and returns the drive's own answer unchanged.
        /// </summary>
        internal static bool PollActiveReference(object drive, bool value)
        {
            return ((IBaseDrive)drive).PollActiveReference(value);
        }

        internal static bool GetIsLocalRequestDisabled(object drive)
        {
            return ((IBaseDrive)drive).IsLocalRequestDisabled;
        }

        internal static int GetDriveChannel(object drive)
        {
            return ((IBaseDrive)drive).Channel;
        }

        internal static int GetDriveNode(object drive)
        {
            return ((IBaseDrive)drive).DriveNode;
        }

        internal static bool GetDriveIsLocal(object drive)
        {
            return ((IBaseDrive)drive).IsLocal;
        }

        /// <summary>
        /// Unlike its neighbours, which cast to IBaseDrive, this one needs an IUiDrive. Its result
        /// feeds GetChannelAddress, which requires the concrete DriveProperties class.
        /// </summary>
        internal static object GetDriveProperties(object drive)
        {
            return ((IUiDrive)drive).DriveProperties;
        }

        internal static object GetChannelAddress(object driveProperties)
        {
            return ((DriveProperties)driveProperties).ChannelAddress;
        }

        /// <summary>
        /// The argument must be a string or null; the shared helper does the matching, and only its
        /// boolean result is passed back.
        /// </summary>
        internal static bool IsOfflineDriveMatch(object text)
        {
            return Core.Lib.Utils.Helpers.OfflineDriveRegexMatch((string)text);
        }

        internal static object DriveServiceGetAttachedBluetoothDrive(object driveService)
        {
            return ((IDriveService)driveService).AttachedBluetoothDrive;
        }

        /// <summary>
        /// Blocks until the modal dialog closes and returns its boolean result.
        /// </summary>
        internal static bool ShowDisconnectAllLocalDrivesDialog(object dialog)
        {
            return ((DisconnectAllLocalDrivesDialog)dialog).ShowDialog();
        }

        internal static int CountUiDrives(object drives)
        {
            return ((List<IUiDrive>)drives).Count;
        }

        internal static int GetDriveCollectionCount(object drives)
        {
            return ((Collection<IDriveNavigationDrive>)drives).Count;
        }

        /// <summary>
        /// The runtime type is returned, not the declared one, which is what AreTypesEqual
        /// compares.
        /// </summary>
        internal static Type GetExceptionType(object exception)
        {
            return ((Exception)exception).GetType();
        }

        /// <summary>
        /// Compares exact types, so derived types do not match their base. ArgumentNullException
        /// against typeof(ArgumentException) gives false, where an "is" check would give true.
        /// </summary>
        internal static bool AreTypesEqual(Type first, Type second)
        {
            return first == second;
        }

        internal static object DriveServiceGetOpcDrive(object driveService, int channel, int nodeAddress)
        {
            return ((IDriveService)driveService).GetOpcDrive(channel, nodeAddress);
        }

        /// <summary>
        /// IsUpdating is read through IBaseDrive, while starting and stopping updates below go
        /// through IDeviceDrive, so the same drive object must implement both.
        /// </summary>
        internal static bool GetIsUpdating(object drive)
        {
            return ((IBaseDrive)drive).IsUpdating;
        }

        internal static void DeviceDriveStartUpdating(object deviceDrive)
        {
            ((IDeviceDrive)deviceDrive).StartUpdating();
        }

        internal static void DeviceDriveStopUpdating(object deviceDrive)
        {
            ((IDeviceDrive)deviceDrive).StopUpdating();
        }

        internal static void ClearDriveItemCollection(object driveItems)
        {
            ((Collection<IDriveNavigationDriveItem>)driveItems).Clear();
        }

        internal static object GetNavigationDriveDrive(object navigationDrive)
        {
            return ((IDriveNavigationDrive)navigationDrive).Drive;
        }

        internal static object GetDriveAddress(object drive)
        {
            return ((IUiDrive)drive).DriveAddress;
        }

        internal static object GetDriveItemIcon(object driveItem)
        {
            return ((IDriveNavigationDriveItem)driveItem).Icon;
        }

        internal static void SetDriveItemIcon(object driveItem, object icon)
        {
            ((IDriveNavigationDriveItem)driveItem).Icon = icon;
        }

        internal static bool GetIsInProgress(object eventArgs)
        {
            return ((BackupOrRestoreInProgressEventArgs)eventArgs).IsInProgress;
        }

        /// <summary>
        /// Blocks the calling thread. -1 waits forever, and any other negative value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SleepThread(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Reads the process-wide closing flag from InstanceContainer rather than any per-manager
        /// state.
        /// </summary>
        internal static bool GetIsClosing()
        {
            return Core.Utils.InstanceContainer.IsClosing;
        }

        /// <summary>
        /// Casts to the concrete DriveService class rather than IDriveService, so a different
        /// IDriveService implementation throws InvalidCastException here.
        /// </summary>
        internal static void DriveServiceResetActiveDrive(object driveService)
        {
            ((DriveService)driveService).ResetActiveDrive();
        }

        /// <summary>
        /// The returned object is the monitor expected by the monitor helpers in this file, which
        /// cast it to IMonitorModuleInstance.
        /// </summary>
        internal static object GetMonitorModuleInstance()
        {
            return Core.Utils.InstanceContainer.MonitorModuleInstance;
        }

        internal static void MonitorSetOfflineMode(object monitor)
        {
            ((IMonitorModuleInstance)monitor).SetOfflineMode();
        }

        internal static void MonitorDrivesReconnected(object monitor)
        {
            ((IMonitorModuleInstance)monitor).DrivesReconnected();
        }

        /// <summary>
        /// eventArgs must be an EventArgs or a subclass, and a null handler throws
        /// NullReferenceException, so callers check for subscribers first.
        /// </summary>
        internal static void InvokeEventHandler(object handler, object sender, object eventArgs)
        {
            ((EventHandler)handler).Invoke(sender, (EventArgs)eventArgs);
        }

        /// <summary>
        /// Returns the main window as an object; GetMainWindowBlocked and SetMainWindowBlocked
        /// expect it to be a ShellLayout.
        /// </summary>
        internal static object GetMainWindow()
        {
            return Core.Lib.Utils.Helpers.MainWindow;
        }

        internal static bool GetMainWindowBlocked(object shell)
        {
            return ((ShellLayout)shell).MainWindowBlocked;
        }

        internal static void SetMainWindowBlocked(object shell, bool value)
        {
            ((ShellLayout)shell).MainWindowBlocked = value;
        }

        internal static object GetLocalization()
        {
            return Core.Lib.Utils.FactoryInstanceContainer.Localization;
        }

        /// <summary>
        /// The key is cast to string, and the looked-up text comes back as an object for the text
        /// helpers below.
        /// </summary>
        internal static object GetTranslation(object localization, object key)
        {
            return ((LocalizationProvider)localization).GetTranslation((string)key);
        }

        /// <summary>
        /// Supplies the platform line break, for example as the newValue of ReplaceText.
        /// </summary>
        internal static object GetNewLine()
        {
            return Environment.NewLine;
        }

        /// <summary>
        /// ReplaceText("a|b", "|", GetNewLine()) gives "a", a line break, then "b". A null oldValue
        /// throws ArgumentNullException and an empty one throws ArgumentException.
        /// </summary>
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        internal static void SetDialogTitle(object dialog, object title)
        {
            ((ModalDialogControl)dialog).DialogTitle = (string)title;
        }

        internal static void SetDialogOkButtonText(object dialog, object text)
        {
            ((ModalDialogControl)dialog).DialogOkButtonText = (string)text;
        }

        /// <summary>
        /// Casts to the message box class, unlike the dialog setters around it, which cast to
        /// ModalDialogControl.
        /// </summary>
        internal static void SetMessageText(object messageBox, object text)
        {
            ((TorvimexMessageBox)messageBox).MessageText = (string)text;
        }

        internal static void SetShowButtons(object dialog, DialogEnums.ButtonShowType value)
        {
            ((ModalDialogControl)dialog).ShowButtons = value;
        }

        internal static void SetDialogCanResizeWithGrip(object dialog, bool value)
        {
            ((ModalDialogControl)dialog).DialogCanResizeWithGrip = value;
        }

        /// <summary>
        /// Width and height are plain ints handed to the dialog without range checks here.
        /// </summary>
        internal static void SetDialogWidth(object dialog, int value)
        {
            ((ModalDialogControl)dialog).DialogWidth = value;
        }

        internal static void SetDialogHeight(object dialog, int value)
        {
            ((ModalDialogControl)dialog).DialogHeight = value;
        }

        /// <summary>
        /// Shows the message box modally and returns its boolean result once it closes.
        /// </summary>
        internal static bool ShowMessageBox(object messageBox)
        {
            return ((TorvimexMessageBox)messageBox).ShowDialog();
        }

        /// <summary>
        /// Reads whether the monitor is running, so callers can decide whether MonitorStopMonitor
        /// is needed.
        /// </summary>
        internal static bool GetIsMonitorRunning(object monitor)
        {
            return ((IMonitorModuleInstance)monitor).IsMonitorRunning;
        }

        internal static void MonitorStopMonitor(object monitor)
        {
            ((IMonitorModuleInstance)monitor).StopMonitor();
        }
    }
}
