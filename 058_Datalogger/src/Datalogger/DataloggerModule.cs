/*
 * Hooks a datalogger view into a drive navigation tree and reopens it from saved state. Initialize
 * registers a navigation entry whose callback opens one window per drive, and listens for
 * Bluetooth drives to add a matching entry. SerializedStateValue and StartUp round-trip a channel
 * and drive node through a string and resolve them back to a drive.
 */
namespace Datalogger
{
  using Core.Lib.BaseClass;
  using Core.Lib.Events;
  using Core.Lib.Interface;
  using Core.Lib.Utils;
  using Datalogger.ViewModel;
  using Microsoft.Practices.Prism.Modularity;
  using Microsoft.Practices.Prism.PubSubEvents;
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows;

  [ModuleDependency("MenubarModule")]
  [ModuleDependency("WindowManagerModule")]
  [ModuleDependency("RepositoryModule")]
  [ModuleDependency("DriveNavigationProModule")]
  [Module(ModuleName = "DataloggerModule")]
  public partial class DataloggerModule : BaseModuleWithWindowActivator
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Initialize()
    {
      base.Initialize();
      _eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(new Action<DriveNotificationEventArgs>(OnBluetoothDeviceAdded));
      // The name is passed by ref, so the base class may write the registered name into
      // _navigationItemName, which OnLanguageChanging later updates the same way.
      base.AddDriveNavigationItem((string) GetString(424), ref _navigationItemName, new Action<string, int, int>(OpenWindow));
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    public string SerializedStateValue(int channel, int driveNode)
    {
      // Only channel and drive node are stored; StartUp deserializes this exact string to find the
      // drive again.
      DataloggerState state = new DataloggerState();
      state.Channel = channel;
      state.DriveNode = driveNode;
      return ClassSerializer.Serialize(state);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    public override IView StartUp(string serializedState, ref Func<string> serialize)
    {
      DataloggerState state;
      try
      {
        // A malformed string shows a translated message and yields no view instead of throwing.
        state = (DataloggerState) ClassSerializer.Deserialize(serializedState, typeof(DataloggerState));
      }
      catch (ClassSerializationException)
      {
        MessageBox.Show((string) LocalizationProvider.GetTranslation((string) GetString(474)));
        return null;
      }
      // If no drive matches the stored pair, nothing opens; every path returns null, so a window
      // appears only as a side effect of OpenWindow.
      IUiDrive drive = _driveService.GetDrive(state.Channel, state.DriveNode);
      if (drive != null)
      {
        OpenWindow(drive.Name, drive.Channel, drive.DriveNode);
      }
      return null;
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
    {
      base.OnLanguageChanging(sender, e);
      base.UpdateDriveNavigationItemName((string) GetString(424), ref _navigationItemName);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenWindow(string uiString, int channel, int driveNode)
    {
      // The same string id is the window title here and the navigation key elsewhere.
      WindowActivator.ActivateWindow<DataloggerViewModel>(uiString, channel, driveNode, (string) GetString(424));
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    private void OpenBluetoothDriveWindow(string uiString, int channel, int driveNode, bool isBluetoothDrive)
    {
      WindowActivator.ActivateWindowBluetoothDrive<DataloggerViewModel>(uiString, channel, driveNode, (string) GetString(424), true);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnBluetoothDeviceAdded(DriveNotificationEventArgs eventArgs)
    {
      string itemName = (string) LocalizationProvider.GetTranslation((string) GetString(424));
      // Without a translated name no Bluetooth item is added and _navigationItemName keeps its old
      // value.
      if (string.IsNullOrEmpty(itemName))
      {
        return;
      }
      driveNavigationRegisterCallback.AddItemToBluetoothDrive((string) GetString(424), itemName, new Action<string, int, int, bool>(OpenBluetoothDriveWindow));
      _navigationItemName = itemName;
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetString(int id)
    {
      return q7e1qX1lkUxT3Ws68E.djFA3jrknnkKeyHAep.otlbIT7a4u(id);
    }
  }
}
