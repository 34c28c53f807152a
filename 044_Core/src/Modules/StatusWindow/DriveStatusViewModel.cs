/*
 * Backs a drive's status window. It attaches to one drive at a time, found either through the
 * server by channel and node or through the Bluetooth connection, and subscribes to that drive's
 * change, notification and authentication events. It then fills the product, application, option
 * and embedded item lists. Each attach method calls DetachDrive first, and Dispose calls it too,
 * so handlers from an earlier drive are removed before new ones are added. A service pack row
 * arrives asynchronously: once the product list is built, a status check is published on the event
 * aggregator, and the reply inserts a row whose command publishes an installation request.
 */
using Core.Bluetooth;
using Core.Interfaces;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Core.Modules.StatusWindow.View;
using Core.Modules.StatusWindow.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

#nullable disable
namespace Core.Modules.StatusWindow;

public class DriveStatusViewModel : DriveStatusBaseViewModel, IDriveViewModel, IViewModel, IDisposable
{
  /// <summary>
  /// Characters a drive name may not contain. IsDriveNameValid rejects names holding any of them,
  /// and SetDriveName lists them in its error text joined by ", ", giving "/, (, )".
  /// </summary>
  private static readonly char[] URLCheckInvalidChars = new char[3]
  {
    '/',
    '(',
    ')'
  };
  private readonly IBluetoothConnection blDriveConnection;
  private readonly IDriveAccessibilityService driveAccessibilityService;
  private readonly IDriveService driveService;
  private readonly IEventAggregator eventAggregator;
  private readonly IMessageWindowService messageWindow;
  private readonly IServer server;
  /// <summary>
  /// Set by each attach method and unhooked in DetachDrive; may be null when the drive or Bluetooth
  /// connection offers no parameter source.
  /// </summary>
  private IDriveParameterSource driveParameterSource;
  /// <summary>
  /// Null after DetachDrive or when no drive was found; ActiveDriveTime, the status properties and
  /// ReadDriveFile dereference it without a check, so they need an attached drive.
  /// </summary>
  private IUiDrive driveSource;
  private IDriveFileSystem driveFileSystem;
  /// <summary>
  /// Decides whether GetDeviceDrive and ReadDriveFile use the Bluetooth path; neither attach method
  /// sets it, so the caller sets it through IsBluetoothDrive.
  /// </summary>
  private bool isBluetoothDrive;

  public DriveStatusViewModel(
    StatusInfoView statusView,
    ILocalizationProvider localizationProvider,
    ICustomLogger logger,
    IDriveAdapterContainer driveAdapterContainer,
    IDriveAccessibilityService driveAccessibilityService,
    IDriveService driveService,
    IEventAggregator eventAggregator,
    IMessageWindowService messageWindow,
    IServer server,
    IBluetoothConnection blDriveConnection,
    IDriveFileSystem driveFileSystem)
    : base(statusView, localizationProvider, logger, driveAdapterContainer)
  {
    this.driveAccessibilityService = driveAccessibilityService;
    this.driveService = driveService;
    this.eventAggregator = eventAggregator;
    this.messageWindow = messageWindow;
    this.server = server;
    this.blDriveConnection = blDriveConnection;
    this.driveFileSystem = driveFileSystem;
  }

  /// <summary>
  /// Gets or sets the name of the actual drive.
  /// </summary>
  public string ActiveDriveName
  {
    get
    {
      if (this.driveSource == null)
        return string.Empty;
      string driveName = this.driveSource.Name;
      // Everything from the first double quote on is cut, together with the character just before
      // it: for Pump "A" the quote is at index 5 and Substring(0, 4) gives "Pump". A quote at
      // index 0 fails the length >= 1 test and leaves the name unchanged.
      int length = driveName.IndexOf("\"");
      if (length >= 1)
        driveName = driveName.Substring(0, length - 1);
      return driveName;
    }
    set
    {
      IDeviceDrive deviceDrive;
      // Writes only when GetDeviceDrive finds a connected device drive; otherwise the new name is
      // dropped without any notice.
      if ((deviceDrive = this.GetDeviceDrive()) == null)
        return;
      deviceDrive.SetDeviceName(value);
    }
  }

  /// <summary>
  /// Gets or sets the time of the drive.
  /// </summary>
  public DateTime ActiveDriveTime
  {
    // Both accessors go straight to driveSource, so they throw when no drive is attached.
    get => this.driveSource.Time;
    set => this.driveSource.Time = value;
  }

  /// <summary>
  /// Gets the time of the drive as text.
  /// </summary>
  public string ActiveDriveTimeAsString
  {
    get
    {
      IDeviceDrive deviceDrive = this.GetDeviceDrive();
      // A device time source of 0 makes the drive's time count as a duration rather than a
      // calendar date; with no connected device drive the calendar form is used.
      bool isRelativeTime = deviceDrive != null && deviceDrive.DeviceTimeSource == 0U;
      DateTime time = this.driveSource.Time;
      if (isRelativeTime)
      {
        // The ticks are read as elapsed time and printed without padding: 1 day, 2 h, 3 min, 4 s
        // gives "1:2:3:4".
        TimeSpan timeSpan = new TimeSpan(time.Ticks);
        return $"{timeSpan.Days}:{timeSpan.Hours}:{timeSpan.Minutes}:{timeSpan.Seconds}";
      }
      // The calendar form uses DateTime.ToString, so its format follows the current culture.
      return time.ToString();
    }
  }

  public bool Direction => this.driveSource.Direction;

  public string DriveModel => this.driveSource.DriveModel;

  public bool IsBluetoothDrive
  {
    get => this.isBluetoothDrive;
    set => this.isBluetoothDrive = value;
  }

  public bool IsFault => this.driveSource.IsFault;

  public bool IsLocal => this.driveSource.IsLocal;

  public bool IsRunning => this.driveSource.IsRunning;

  public bool IsWarning => this.driveSource.IsWarning;

  public string ProductFamily => this.driveSource.ProductFamily;

  public string SerializedState
  {
    get
    {
      // Only channel and node are stored, which is enough to find the drive again through the
      // drive service.
      return ClassSerializer.Serialize(new StatusDriveDTO()
      {
        Channel = this.driveSource.Channel,
        DriveNode = this.driveSource.DriveNode
      });
    }
  }

  public string SpeedActual => this.driveSource.SpeedActual;

  public string SystemSoftwareVersion => this.driveSource.SystemSoftwareVersion;

  protected override Core.Lib.BaseClass.DriveProperties DriveProperties
  {
    // Null when detached; the base class and FindItem calls in this class receive this value.
    get => this.driveSource?.DriveProperties;
  }

  public void AttachToBluetoothDrive(int channel, int node)
  {
    // Detaching first removes every handler from the previously attached drive, so events from two
    // drives are never handled at once.
    this.DetachDrive();
    this.driveSource = (IUiDrive) this.driveService.AttachedBluetoothDrive;
    if (this.driveSource != null)
    {
      this.driveSource.DriveInfoChanged += new EventHandler<DriveItemChangedEventArgs>(this.UiDrive_DriveInfoChanged);
      this.driveSource.DriveNotification += new EventHandler<DriveNotificationEventArgs>(this.UiDrive_DriveNotification);
      ((IAuthenticatedDrive) this.driveSource).UserAuthenticationStateChanged += new EventHandler<UserAuthenticationStateChangedEventArgs>(this.DriveUserAuthenticationStateChangedHandler);
      this.driveSource.RegisterUpdateCall(this.GetType().ToString());
      // The view counts as active when any paired Bluetooth device is connected, not only the
      // attached one.
      bool anyDeviceConnected = this.blDriveConnection.BluetoothDevices.FirstOrDefault<IBluetoothDrive>((Func<IBluetoothDrive, bool>) (d => d.IsConnected)) != null;
      this.View.IsActive = anyDeviceConnected;
      this.UpdateUserUnlockState();
      this.DisplayProductInfo();
    }
    // The parameter source comes from the connection's active drive, so it may exist even when the
    // drive service returned no drive.
    IDeviceDrive activeDrive = (IDeviceDrive) this.blDriveConnection?.ActiveDrive;
    this.driveParameterSource = activeDrive?.GetParameterSource();
    if (this.driveParameterSource != null)
      this.driveParameterSource.ConnectionChanged += new EventHandler<ConnectionChangedEventArgs>(this.BD_ConnectionChanged);
    this.DisplayProductInfoMore();
    this.NotifyDriveStatusChanged();
  }

  public void AttachToDrive(int channel, int node)
  {
    // Same sequence as AttachToBluetoothDrive, but the drive, connection state and parameter
    // source all come through the server by channel and node.
    this.DetachDrive();
    this.driveSource = (IUiDrive) this.driveService.GetDrive(channel, node);
    if (this.driveSource != null)
    {
      this.driveSource.DriveInfoChanged += new EventHandler<DriveItemChangedEventArgs>(this.UiDrive_DriveInfoChanged);
      this.driveSource.DriveNotification += new EventHandler<DriveNotificationEventArgs>(this.UiDrive_DriveNotification);
      ((IAuthenticatedDrive) this.driveSource).UserAuthenticationStateChanged += new EventHandler<UserAuthenticationStateChangedEventArgs>(this.DriveUserAuthenticationStateChangedHandler);
      this.driveSource.RegisterUpdateCall(this.GetType().ToString());
      this.View.IsActive = this.server.DriveConnected(channel, node);
      this.UpdateUserUnlockState();
      this.DisplayProductInfo();
    }
    // Set whether or not a drive was found, so DetachDrive removes this handler independently of
    // driveSource.
    this.driveParameterSource = this.server.GetParameterSource(channel, node);
    if (this.driveParameterSource != null)
      this.driveParameterSource.ConnectionChanged += new EventHandler<ConnectionChangedEventArgs>(this.BD_ConnectionChanged);
    this.DisplayProductInfoMore();
    this.NotifyDriveStatusChanged();
  }

  public void DetachDrive()
  {
    // The handler is removed before the driveSource check, because the parameter source can be
    // hooked while no drive is attached.
    if (this.driveParameterSource != null)
      this.driveParameterSource.ConnectionChanged -= new EventHandler<ConnectionChangedEventArgs>(this.BD_ConnectionChanged);
    if (this.driveSource == null)
      return;
    this.driveSource.DriveInfoChanged -= new EventHandler<DriveItemChangedEventArgs>(this.UiDrive_DriveInfoChanged);
    this.driveSource.DriveNotification -= new EventHandler<DriveNotificationEventArgs>(this.UiDrive_DriveNotification);
    ((IAuthenticatedDrive) this.driveSource).UserAuthenticationStateChanged -= new EventHandler<UserAuthenticationStateChangedEventArgs>(this.DriveUserAuthenticationStateChangedHandler);
    // Uses the same type-name key that the attach methods registered, so the update call is paired
    // and removed.
    this.driveSource.RemoveRegisteredUpdateCall(this.GetType().ToString());
    this.driveSource = (IUiDrive) null;
  }

  /// <summary>
  /// The name is trimmed, checked with IsDriveNameValid, and then either rejected with a critical
  /// dialog or confirmed and written through ActiveDriveName.
  /// </summary>
  public void SetDriveName(string newDriveName)
  {
    string messageContent = this.LocalizationProvider.GetTranslation("DriveNameChangedContent");
    string messageTitle = this.LocalizationProvider.GetTranslation("DriveNameChangedTitle");
    string driveName = newDriveName?.Trim();
    switch (DriveStatusViewModel.IsDriveNameValid(driveName))
    {
      case DriveStatusViewModel.DriveNameValidity.HasInvalidChars:
        messageTitle = this.LocalizationProvider.GetTranslation("DriveNameHasInvalidCharsTitle");
        // The message ends with the forbidden characters joined by ", ", taken from
        // URLCheckInvalidChars.
        messageContent = this.LocalizationProvider.GetTranslation("DriveNameHasInvalidCharsContent") + DriveStatusViewModel.URLCheckInvalidChars.Select<char, string>((Func<char, string>) (x => x.ToString())).Aggregate<string>((Func<string, string, string>) ((i, j) => i + ", " + j));
        this.messageWindow.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(messageContent, messageTitle, new Guid("c94b24c1-ed96-4c2c-8c2c-f6a105b29a0a"), MessageBoxButton.OK), (IList<TaskResult>) null, (Window) null);
        break;
      case DriveStatusViewModel.DriveNameValidity.HasOnlyEmptySpaces:
        messageTitle = this.LocalizationProvider.GetTranslation("DriveNameHasInvalidCharsTitle");
        messageContent = this.LocalizationProvider.GetTranslation("DriveNameCompleteInvalidCharsContent") ?? "";
        this.messageWindow.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(messageContent, messageTitle, new Guid("00000000-0000-0000-0000-000000000001"), MessageBoxButton.OK), (IList<TaskResult>) null, (Window) null);
        break;
      default:
        // The confirmation dialog is shown before the name is written, and it is shown whether or
        // not the ActiveDriveName setter finds a device drive.
        this.messageWindow.ShowDialog(DialogType.GeneralInfo, new DialogConfiguration(messageContent, messageTitle, new Guid("00000000-0000-0000-0000-000000000002"), MessageBoxButton.OK), (IList<TaskResult>) null, (Window) null);
        this.ActiveDriveName = driveName;
        break;
    }
  }

  public void ShowApplicationMoreData()
  {
    this.ShowInfo(this.ReadApplicationMoreData(), "ApplicationMoreData");
  }

  /// <summary>
  /// Validates the given drive name and returns its validity.
  /// </summary>
  /// <param name="newDriveName">The to be checked drive name.</param>
  /// <returns>The drive name's validity.</returns>
  protected internal static DriveStatusViewModel.DriveNameValidity IsDriveNameValid(
    string newDriveName)
  {
    DriveStatusViewModel.DriveNameValidity driveNameValidity;
    // Null counts as blank. Examples: "  " gives HasOnlyEmptySpaces, "Line(2)" gives
    // HasInvalidChars, and "Pump 1" gives HasValidChars.
    if (newDriveName == null)
    {
      driveNameValidity = DriveStatusViewModel.DriveNameValidity.HasOnlyEmptySpaces;
    }
    else
    {
      string trimmedName = newDriveName.Trim();
      // Trimming here lets callers pass untrimmed text; the check runs on the trimmed text.
      driveNameValidity = string.IsNullOrEmpty(trimmedName) ? DriveStatusViewModel.DriveNameValidity.HasOnlyEmptySpaces : (trimmedName.IndexOfAny(DriveStatusViewModel.URLCheckInvalidChars) == -1 ? DriveStatusViewModel.DriveNameValidity.HasValidChars : DriveStatusViewModel.DriveNameValidity.HasInvalidChars);
    }
    return driveNameValidity;
  }

  /// <summary>
  /// Finds the product row that the service pack row should follow. The looked-up item text is
  /// parsed as an unsigned number and cast to DevInfoCode, so "42" gives code 42; empty or
  /// non-numeric text gives the enum's default value.
  /// </summary>
  protected internal Core.Lib.BaseClass.DevInfoCode GetProductInfoServicePackPredecessor()
  {
    string servicePackText = this.DriveAdapterContainer.FindItem(this.DriveProperties, new uint?(), "FB10001");
    if (string.IsNullOrEmpty(servicePackText))
      return default (Core.Lib.BaseClass.DevInfoCode);
    uint result;
    if (uint.TryParse(servicePackText, out result))
      return (Core.Lib.BaseClass.DevInfoCode) result;
    return default (Core.Lib.BaseClass.DevInfoCode);
  }

  /// <summary>
  /// NoConnection and Unknown each have their own text; every other status, Required included, uses
  /// the general value text.
  /// </summary>
  protected internal string GetServicePackValue(ServicePackStatus status)
  {
    switch (status)
    {
      case ServicePackStatus.NoConnection:
        return this.LocalizationProvider.GetTranslation("ServicePackItemStatus2ValueCachedInfo");
      case ServicePackStatus.Unknown:
        return this.LocalizationProvider.GetTranslation("ServicePackItemStatus3ValueMissingInfo");
      default:
        return this.LocalizationProvider.GetTranslation("ServicePackItemStatus1Value");
    }
  }

  /// <summary>
  /// Handles the reply to the check published in UpdateProductItemsWithServicePackItem and adds at
  /// most one service pack row to ProductItems.
  /// </summary>
  protected internal void OnServicePackStatusEvent(ServicePackStatusEventArgs args)
  {
    // Events for other drives and events with status NotRequired add no row, nor does an event
    // that arrives while no drive is attached (after DetachDrive or Dispose).
    if (args == null || this.driveSource == null || this.driveSource.Channel != args.Channel || this.driveSource.DriveNode != args.Node || args.Status == ServicePackStatus.NotRequired)
      return;
    // A second reply for the same drive finds the row already present and adds nothing.
    if (this.ProductItems.Any<StatusDeviceItem>((Func<StatusDeviceItem, bool>) (x => x.KeyId == 67800016.ToString())))
      return;
    // The predecessor's ToString is compared with the rows' KeyId, so the row is placed after the
    // product row whose key matches that code.
    Core.Lib.BaseClass.DevInfoCode predecessor = this.GetProductInfoServicePackPredecessor();
    ServicePackStatusItem servicePackStatusItem = new ServicePackStatusItem();
    servicePackStatusItem.Text = this.LocalizationProvider.GetTranslation(67800016.ToString());
    servicePackStatusItem.KeyId = 67800016.ToString();
    servicePackStatusItem.Value = this.GetServicePackValue(args.Status);
    servicePackStatusItem.Status = args.Status;
    ServicePackStatusItem packStatusItem = servicePackStatusItem;
    // This handler is removed again in ClearStatusLists and Dispose, so rows dropped from the list
    // do not keep this view model referenced.
    packStatusItem.CommandExecuted += new EventHandler(this.OnServicePackItem_CommandExecuted);
    // If the predecessor row is at index 3, the new row goes in at index 4; with no matching row
    // it is appended at the end.
    StatusDeviceItem statusDeviceItem = this.ProductItems.FirstOrDefault<StatusDeviceItem>((Func<StatusDeviceItem, bool>) (x => x.KeyId == predecessor.ToString()));
    if (statusDeviceItem == null)
    {
      this.ProductItems.Add((StatusDeviceItem) packStatusItem);
      return;
    }
    int index = this.ProductItems.IndexOf(statusDeviceItem);
    this.ProductItems.Insert(index + 1, (StatusDeviceItem) packStatusItem);
  }

  protected internal string ReadDriveFile(string fileName, string identifier)
  {
    // Needs an attached drive: channel and node are read from driveSource, and IsBluetoothDrive
    // picks the transport.
    byte[] numArray = this.driveFileSystem.ReadFileContent(this.driveSource.Channel, this.driveSource.DriveNode, fileName, identifier, this.IsBluetoothDrive);
    if (numArray == null)
      return string.Empty;
    try
    {
      // Trailing NUL characters are trimmed first, then whitespace. For "ab \0" this gives "ab";
      // in the other order Trim() stops at the NUL and leaves "ab ".
      return Encoding.ASCII.GetString(numArray)?.Trim(new char[1])?.Trim() ?? string.Empty;
    }
    catch (Exception ex)
    {
      // Decoding errors are logged and turned into an empty string, the same result as a missing
      // file.
      this.Logger.Error("Failed to read from drive: " + ex.Message);
      return string.Empty;
    }
  }

  protected internal override StatusDeviceItem ReadItem(Core.Lib.BaseClass.DevInfoCode code)
  {
    // A detached or disconnected drive yields no row.
    if (this.driveSource == null || !this.driveSource.IsConnected)
      return (StatusDeviceItem) null;
    // Returns null when the drive has no info for this code; otherwise the row's text is
    // translated from the info's KeyId.
    DevInfo devInfo = (DevInfo) this.driveSource.GetDeviceInfo(code);
    if (devInfo == null)
      return (StatusDeviceItem) null;
    StatusDeviceItem statusDeviceItem = new StatusDeviceItem();
    statusDeviceItem.Text = this.GetLanguageText(devInfo.KeyId);
    statusDeviceItem.Value = devInfo.ValueString;
    statusDeviceItem.KeyId = devInfo.KeyId;
    return statusDeviceItem;
  }

  /// <summary>
  /// Refreshes the service pack row after a language change. Both its label and its status text are
  /// translated again from the stored KeyId and Status.
  /// </summary>
  protected internal void ServicePackUpdateLanguage()
  {
    ServicePackStatusItem servicePackStatusItem = this.ProductItems.OfType<ServicePackStatusItem>().FirstOrDefault<ServicePackStatusItem>((Func<ServicePackStatusItem, bool>) (x => x.KeyId == 67800016.ToString()));
    if (servicePackStatusItem == null)
      return;
    servicePackStatusItem.Text = this.LocalizationProvider.GetTranslation(servicePackStatusItem.KeyId);
    servicePackStatusItem.Value = this.GetServicePackValue(servicePackStatusItem.Status);
  }

  protected internal void UpdateProductItemsWithServicePackItem()
  {
    // Runs only after ProductItems is filled, which is why DisplayProductInfo calls it right after
    // building that list.
    if (this.ProductItems == null || this.ProductItems.Count == 0)
      return;
    // No check is requested when the drive properties do not provide this item.
    if (string.IsNullOrEmpty(this.DriveAdapterContainer.FindItem(this.DriveProperties, new uint?(), "FB10003")))
      return;
    // The subscription goes in before the check is published, so a reply to the check reaches
    // OnServicePackStatusEvent on the UI thread. With keepSubscriberReferenceAlive set to false,
    // Prism holds the subscriber weakly.
    this.eventAggregator.GetEvent<ServicePackStatusEvent>()?.Subscribe(new Action<ServicePackStatusEventArgs>(this.OnServicePackStatusEvent), ThreadOption.UIThread, false);
    // The request names the attached drive; the reply is matched on channel and node in
    // OnServicePackStatusEvent.
    this.eventAggregator.GetEvent<ServicePackCheckStatusEvent>().Publish(new DriveEventArgs(this.driveSource.Name, this.driveSource.Channel, this.driveSource.DriveNode));
  }

  protected override void ClearStatusLists()
  {
    // Handlers are removed from a copy of the list before the base class clears it, so no row
    // still points at this view model.
    this.ProductItems.ToList<StatusDeviceItem>().ForEach((Action<StatusDeviceItem>) (x => x.CommandExecuted -= new EventHandler(this.OnServicePackItem_CommandExecuted)));
    base.ClearStatusLists();
  }

  protected override void Dispose(bool disposing)
  {
    // Rows are unhooked, the service pack subscription is dropped, and the drive is detached
    // before the file system and base are disposed, so no late event reaches a disposed object.
    if (this.ProductItems != null)
      this.ProductItems.ToList<StatusDeviceItem>().ForEach((Action<StatusDeviceItem>) (x => x.CommandExecuted -= new EventHandler(this.OnServicePackItem_CommandExecuted)));
    this.eventAggregator?.GetEvent<ServicePackStatusEvent>().Unsubscribe(new Action<ServicePackStatusEventArgs>(this.OnServicePackStatusEvent));
    this.DetachDrive();
    // The file system is disposed here and set to null, so ReadDriveFile can no longer be used
    // after Dispose.
    if (this.driveFileSystem != null)
    {
      ((IDisposable) this.driveFileSystem).Dispose();
      this.driveFileSystem = (IDriveFileSystem) null;
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Only the loss of authentication matters: it publishes a close request naming this view model's
  /// type and the drive. Gaining authentication is ignored.
  /// </summary>
  protected void DriveUserAuthenticationStateChangedHandler(
    object sender,
    UserAuthenticationStateChangedEventArgs e)
  {
    if (e == null || e.IsUserAuthenticated)
      return;
    this.eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(this.GetType(), e.Drive));
  }

  protected override void OnLocalizationProvider_LanguageChanging(
    object sender,
    LanguageChangedEventArgs e)
  {
    // The base handler runs first; the service pack row is then translated separately through
    // ServicePackUpdateLanguage.
    base.OnLocalizationProvider_LanguageChanging(sender, e);
    this.ServicePackUpdateLanguage();
  }

  /// <summary>
  /// Raised by the service pack row's command; it asks for an installation on the drive that is
  /// attached at that moment.
  /// </summary>
  protected void OnServicePackItem_CommandExecuted(object sender, EventArgs e)
  {
    this.eventAggregator.GetEvent<ServicePackInstallationRequestEvent>().Publish(new DriveEventArgs(this.driveSource.Name, this.driveSource.Channel, this.driveSource.DriveNode));
  }

  protected override string ReadLicenseInformation()
  {
    // Missing or unreadable license data gives an empty string through ReadDriveFile.
    return this.ReadDriveFile("Licenses.txt", "2650");
  }

  private void BD_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
  {
    // Event types other than the three handled here are ignored.
    switch (e.EventType)
    {
      // Authorization can change write access, so the unlock state and its tooltip are computed
      // again.
      case ConnectionEventType.Authorized:
        this.UpdateUserUnlockState();
        break;
      case ConnectionEventType.ConnectedStatusChanged:
        // The view is marked inactive on these events but stays open. Only ConnectionShutdown also asks for
        // the view model to be closed.
        this.statusView.IsActive = e.IsConnected;
        break;
      case ConnectionEventType.ConnectionShutdown:
        // After the view is marked inactive, a close request for this view model is published on
        // the event aggregator.
        this.statusView.IsActive = e.IsConnected;
        this.eventAggregator.GetEvent<ViewModelCloseRequestEvent>().Publish(new ViewModelCloseRequestEventArgs((IViewModel) this));
        break;
    }
  }

  /// <summary>
  /// Returns null when nothing is attached or the drive is disconnected; otherwise a server drive
  /// looked up by channel and node, or the Bluetooth connection's active drive, depending on
  /// IsBluetoothDrive.
  /// </summary>
  private IDeviceDrive GetDeviceDrive()
  {
    if (this.driveSource == null || !this.driveSource.IsConnected)
      return (IDeviceDrive) null;
    if (!this.IsBluetoothDrive)
      return (IDeviceDrive) this.server.GetDrive(this.driveSource.Channel, this.driveSource.DriveNode);
    return (IDeviceDrive) this.blDriveConnection.ActiveDrive;
  }

  private void DisplayProductInfo()
  {
    // Clearing first unhooks the old service pack row before the lists are replaced.
    this.ClearStatusLists();
    this.ProductItems = this.CreateStatusDevices(this.ReadProductInfoCodes());
    // Must follow the ProductItems assignment, since it returns early on an empty list.
    this.UpdateProductItemsWithServicePackItem();
    this.ProductItemsAll = this.CreateStatusDevices(this.ReadProductInfoMoreCodes());
    this.ApplicationItems = this.CreateStatusDevices(this.ReadApplicationInfoCodes());
    this.OptionItems = this.CreateStatusDevices(this.ReadCodes("OptionsNames"));
    this.OptionItemsAll = this.CreateStatusDevices(this.ReadCodes("DriveOptionsStatusNames"));
    this.EmbeddedItems = this.CreateStatusDevices(this.ReadCodes("DriveEmbeddedStatusFilteredNames"));
    this.EmbeddedItemsAll = this.CreateStatusDevices(this.ReadCodes("DriveEmbeddedStatusNames"));
    // Panel visibility is chosen after every list is built, so it sees their final contents.
    this.SelectVisiblePanels();
    this.statusView.ApplicationMoreVisibility = Visibility.Visible;
    this.DriveNameTitle = this.LocalizationProvider.GetTranslation("DriveNameTitle");
    // The name and time text boxes are set directly from the computed properties.
    this.statusView.DriveName.Text = this.ActiveDriveName;
    this.statusView.DriveTime.Text = this.ActiveDriveTimeAsString;
  }

  /// <summary>
  /// Writes nothing to the screen; it logs the drive properties, and only when debug logging is on
  /// and a drive with properties is attached.
  /// </summary>
  private void DisplayProductInfoMore()
  {
    Core.Lib.BaseClass.DriveProperties driveProperties = this.driveSource?.DriveProperties;
    if (driveProperties == null || !this.Logger.IsDebugEnabled)
      return;
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Drive " + this.driveSource.Name + " properties:");
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Begin");
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Address " + driveProperties.Address);
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: APEngineVersion {0}", (object) driveProperties.APEngineVersion));
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Channel Address " + driveProperties.ChannelAddress);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: CPTStatus: Control Board Type: " + driveProperties.ControlBoardType);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: CPTStatus: Control Board Version: " + driveProperties.ControlBoardVersion);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Drive Model " + driveProperties.DriveModel);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Kind " + driveProperties.Kind);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Loading Package Version " + driveProperties.LoadingPackageVersion);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: CPTStatus: Manual Identifier: " + driveProperties.ManualIdentifier);
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: Memory Chipset Type {0}", (object) driveProperties.MemoryChipsetType));
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: Serial Number " + driveProperties.Name);
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: NumberOfDataloggers : {0}", (object) driveProperties.NumberOfDataloggers));
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: NumberOfTrigger : {0}", (object) driveProperties.NumberOfTrigger));
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: TypC_AA10_Orginal_File_Name: " + driveProperties.OrginalFileName);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: CPTStatus: Product Family: " + driveProperties.ProductFamily);
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: SafetyModuleVersion {0}", (object) driveProperties.SafetyModuleVersion));
    this.Logger.Debug(string.Format("[DriveStatusViewModel::DisplayProductInfoMore]: Source Type {0}", (object) driveProperties.SourceType));
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: System Software Version " + driveProperties.SystemSoftwareVersion);
    this.Logger.Debug("[DriveStatusViewModel::DisplayProductInfoMore]: End");
  }

  /// <summary>
  /// Raises change notifications for the twelve drive-derived properties; IsBluetoothDrive and
  /// SerializedState are not included.
  /// </summary>
  private void NotifyDriveStatusChanged()
  {
    this.NotifyPropertyChanged("ActiveDriveName");
    this.NotifyPropertyChanged("ActiveDriveTime");
    this.NotifyPropertyChanged("ActiveDriveTimeAsString");
    this.NotifyPropertyChanged("Direction");
    this.NotifyPropertyChanged("DriveModel");
    this.NotifyPropertyChanged("IsFault");
    this.NotifyPropertyChanged("IsLocal");
    this.NotifyPropertyChanged("IsRunning");
    this.NotifyPropertyChanged("IsWarning");
    this.NotifyPropertyChanged("ProductFamily");
    this.NotifyPropertyChanged("SpeedActual");
    this.NotifyPropertyChanged("SystemSoftwareVersion");
  }

  /// <summary>
  /// Any change to the drive's info refreshes all status properties, whichever item changed.
  /// </summary>
  private void UiDrive_DriveInfoChanged(object sender, DriveItemChangedEventArgs e)
  {
    this.NotifyDriveStatusChanged();
  }

  private void UiDrive_DriveNotification(object sender, DriveNotificationEventArgs e)
  {
    // Only notifications sent by the attached drive and flagged as a user lock change are handled,
    // so events from a previously attached drive are ignored.
    if (e?.Notification == null || (object) this.driveSource != sender || !e.Notification.UserLockStateChanged)
      return;
    this.UpdateUserUnlockState();
  }

  private string ReadApplicationMoreData()
  {
    return this.ReadDriveFile("cpt8-appdata.xml", (string) null);
  }

  private void UpdateUserUnlockState()
  {
    // The accessibility result gives both the unlocked flag, through its explicit bool conversion,
    // and the tooltip text.
    DriveAccessibility driveAccessibility = this.driveAccessibilityService.CanWriteToDrive(this.driveSource);
    this.IsUserUnlockedOnDrive = (bool) driveAccessibility;
    this.UserUnlockedTooltip = driveAccessibility.Description;
    this.NotifyPropertyChanged("IsUserUnlockedOnDrive");
    this.NotifyPropertyChanged("UserUnlockedTooltip");
  }

  /// <summary>
  /// Result of IsDriveNameValid; HasOnlyEmptySpaces covers null as well as blank names.
  /// </summary>
  protected internal enum DriveNameValidity
  {
    HasValidChars,
    HasInvalidChars,
    HasOnlyEmptySpaces,
  }
}
