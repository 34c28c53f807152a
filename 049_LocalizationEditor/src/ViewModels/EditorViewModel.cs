/*
 * Drives a grid editor for the localizable texts of one connected drive. AttachToDrive resolves
 * the drive, its parameter source and its connection state, then Read loads the editable items
 * from the items service and maps each one into TextViewModel rows in Texts. Edits arrive through
 * CellEditEnding and Text_PropertyChanged, which copy a new value to every row with the same
 * identifier and keep the _hasChanges flag current. Apply writes those values into the loaded
 * translations, sends them to the drive and reads everything again. Drive, connection and
 * lock-state events update the shared connection and accessibility fields, and each such update
 * ends in UpdateTooltips, which refreshes both tooltips and the commands' enabled state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Input;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Threading;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using LocalizationEditor.Services;
using LocalizationEditor.Views;
using LocalizationEditor.ViewModels.Factories;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.UserControls;

namespace LocalizationEditor.ViewModels;

public class EditorViewModel : BaseViewModel, IDriveViewModel
{
    #region Fields
    private readonly IDispatcherProxy _dispatcherProxy;
    private readonly IEventAggregator _eventAggregator;
    private IUiDrive _currentDrive = null!;
    private IDriveAccessibilityService _driveAccessibilityService = null!;
    /// <summary>
    /// Cached connection state for the attached drive. It is set by ConnectToDrive, the connection
    /// events and the refresh handler, and it gates every command.
    /// </summary>
    private bool _isConnected;
    private IDriveParameterSource _localizationParameterSource = null!;
    private IDriveService _driveService = null!;
    /// <summary>
    /// Write accessibility of the current drive. Its explicit bool conversion is true when writing
    /// is allowed, and its Description supplies the Apply tooltip when it is false.
    /// </summary>
    private DriveAccessibility _localizationReadingState = DriveAccessibility.Unlocked;
    /// <summary>
    /// Items loaded by the last Read. A null value means no configuration is available, and Apply
    /// stays disabled until a Read succeeds.
    /// </summary>
    private List<LocalizableItem>? _editableItems;
    private EditorView _view = null!;
    private bool _disposed;
    /// <summary>
    /// Cached result of Texts.Any(IsChanged). It is recomputed after each Read, edit and property
    /// change so that CanApply and CanCloseView need not scan the rows.
    /// </summary>
    private bool _hasChanges;
    private ILocalizableItemsService _localizableItemsService = null!;
    private LocalizationProvider _localizationProvider = null!;
    private ICustomLogger _customLogger = null!;
    private LocalizableItem2TextViewModelMapper _localizableItemMapper = null!;
    private IMessageWindowProvider _messageWindowProvider = null!;
    private IRepository _driveRepository = null!;
    private IServer _server = null!;
    /// <summary>
    /// Re-entrancy guard. It is true only while SynchronizeTexts is copying a value to sibling
    /// rows, so the PropertyChanged events those copies raise are ignored.
    /// </summary>
    private bool _isSynchronizingTexts;
    private ControlPanelPreviewWindowProvider _controlPanelPreviewWindowProvider = null!;
    private string _applyTooltip = string.Empty;
    private IGridViewEditionHandler _gridViewEditionHandler = null!;
    private bool _isConfigurationAvailable;
    private string _readTooltip = string.Empty;
    private ObservableCollection<TextViewModel> _texts = [];
    #endregion



    /// <summary>
    /// Constructor
    /// </summary>
    public EditorViewModel(ICustomLogger customLogger, EditorView view, LocalizationProvider localizationProvider, IDriveService serviceOfDrives, IRepository driveRepository, IServer server,
        IMessageWindowProvider messageWindowProvider, ILocalizableItemsService localizableItemsService, LocalizableItem2TextViewModelMapper localizableItemMapper,
        IDriveAccessibilityService driveAccessibilityService, IEventAggregator eventAggregator, IDispatcherProxy dispatcherProxy, ControlPanelPreviewWindowProvider controlPanelPreviewWindowProvider,
        IGridViewEditionHandler gridViewEditionHandler
    )
    {
        _eventAggregator = eventAggregator;
        _driveAccessibilityService = driveAccessibilityService;
        _dispatcherProxy = dispatcherProxy;
        _localizableItemMapper = localizableItemMapper;
        _localizationProvider = localizationProvider;

        // The provider is optional here. When it is null, no tooltip refresh happens on a language
        // change, and AddText hands null to every row.
        if (_localizationProvider is not null)
        {
            _localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanging;
        }

        _messageWindowProvider = messageWindowProvider;
        _controlPanelPreviewWindowProvider = controlPanelPreviewWindowProvider;
        GridViewEditionHandler = gridViewEditionHandler;
        _server = server;
        _customLogger = customLogger;
        _driveService = serviceOfDrives;
        _view = view;
        _driveRepository = driveRepository;
        _localizableItemsService = localizableItemsService;

        // The view's Dispose and CanClose delegates are wired back into this instance. Closing or
        // disposing the view therefore runs CanCloseView or Dispose here.
        if (_view is not null)
        {
            _view.DataContext = this;
            _view.Dispose = OnViewDispose;
            _view.CanClose = CanCloseView;
        }

        // Each command pairs an action with a CanExecute check. The checks are re-evaluated only
        // when RaiseCommandsCanExecuteChanged runs through UpdateTooltips.
        ApplyCommand = new DelegateCommand<object>(Apply, CanApply);
        ReadCommand = new DelegateCommand<object>(ReadTexts, CanRead);
        DrivePanelPreviewCommand = new DelegateCommand<object>(ShowDrivePanelPreview, CanShowDrivePanelPreview);
    }

    #region Properties
    /// <summary>
    /// Command for applying the new texts to the current drive.
    /// </summary>
    public DelegateCommand<object> ApplyCommand { get; }

    /// <summary>
    /// Tooltip for the apply command.
    /// </summary>
    public string ApplyTooltip
    {
        get => _applyTooltip;
        set
        {
            // Ordinal equality skips the notification when the text is unchanged, so repeated
            // UpdateTooltips calls raise no redundant PropertyChanged events.
            if (string.Equals(_applyTooltip, value, StringComparison.Ordinal))
            {
                return;
            }

            _applyTooltip = value;
            NotifyPropertyChanged($"{nameof(ApplyTooltip)}");
        }
    }

    /// <summary>
    /// Command for showing the drive panel preview.
    /// </summary>
    public DelegateCommand<object> DrivePanelPreviewCommand { get; }

    /// <summary>
    /// The grid view edition handler.
    /// </summary>
    public IGridViewEditionHandler GridViewEditionHandler
    {
        get => _gridViewEditionHandler;
        set
        {
            // Reference equality. Assigning the same handler instance raises no notification.
            if (_gridViewEditionHandler == value)
            {
                return;
            }

            _gridViewEditionHandler = value;
            NotifyPropertyChanged($"{nameof(GridViewEditionHandler)}");
        }
    }

    bool IDriveViewModel.IsBluetoothDrive
    {
        // Both accessors throw, so callers must not read or write this member through the
        // interface.
        get => throw new NotSupportedException();
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// Flag whether the localization configuration is available for the current drive or not.
    /// </summary>
    public bool IsConfigurationAvailable
    {
        get => _isConfigurationAvailable;
        set
        {
            if (_isConfigurationAvailable == value)
            {
                return;
            }

            _isConfigurationAvailable = value;
            NotifyPropertyChanged($"{nameof(IsConfigurationAvailable)}");
        }
    }

    /// <summary>
    /// Command for updating all texts from the current drive.
    /// </summary>
    public DelegateCommand<object> ReadCommand { get; }

    /// <summary>
    /// Tooltip for the read command.
    /// </summary>
    public string ReadTooltip
    {
        get => _readTooltip;
        set
        {
            if (string.Equals(_readTooltip, value, StringComparison.Ordinal))
            {
                return;
            }

            _readTooltip = value;
            NotifyPropertyChanged($"{nameof(ReadTooltip)}");
        }
    }

    /// <summary>
    /// This view model needs no serialization, so we always return the empty string.
    /// </summary>
    public string SerializedState => string.Empty;

    /// <summary>
    /// List of all texts.
    /// </summary>
    public ObservableCollection<TextViewModel> Texts
    {
        get => _texts;
        set
        {
            // Reference comparison only. Replacing Texts does not detach the handlers from the old
            // rows, because that work is done by ClearTexts on the existing collection.
            if (_texts == value)
            {
                return;
            }

            _texts = value;
            NotifyPropertyChanged($"{nameof(Texts)}");
        }
    }

    /// <summary>
    /// The view.
    /// </summary>
    public IView View => _view;
    #endregion



    #region Methods
    /// <summary>
    /// Adds <paramref name="model"/> to <see cref="Texts"/>.
    /// </summary>
    public void AddText(TextViewModel model)
    {
        // A null model is ignored instead of being added as an empty row.
        if (model is null)
        {
            return;
        }

        // The row receives the shared provider before it is subscribed. Edits to it then reach
        // Text_PropertyChanged, and DetachText removes that subscription again.
        model.Localization = _localizationProvider;
        Texts.Add(model);
        model.PropertyChanged += Text_PropertyChanged;
    }

    void IDriveViewModel.AttachToBluetoothDrive(int channe, int node)
    {
        // This view model only supports attaching by channel and node through AttachToDrive. The
        // Bluetooth variant always throws.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Attaches this view model to the drive with the given <paramref name="channel"/> and <paramref name="drivenode"/>.
    /// </summary>
    public void AttachToDrive(int channel, int drivenode)
    {
        // Connecting first makes sure the items service points at the new drive before Read asks
        // it for editable items.
        ConnectToDrive(channel, drivenode);

        Read();

        // The view is active only when the server reported the drive as connected during
        // ConnectToDrive.
        _view.IsActive = _isConnected;

        // Removing the handler before adding it keeps exactly one subscription when AttachToDrive
        // is called several times.
        _driveService.RefreshAllDrivesFinished -= DriveService_RefreshAllDrivesFinished;
        _driveService.RefreshAllDrivesFinished += DriveService_RefreshAllDrivesFinished;
    }

    /// <summary>
    /// Detaches the current drive from this view model.
    /// </summary>
    public void DetachDrive()
    {
        // Nothing to unsubscribe when no drive is attached, so DetachDrive is safe to call
        // repeatedly, as ConnectToDrive and Dispose both do.
        if (_currentDrive is null)
        {
            return;
        }

        // The interface cast assumes the attached drive implements IAuthenticatedDrive. Otherwise
        // it throws InvalidCastException.
        _currentDrive.DriveNotification -= CurrentDrive_DriveNotification;
        ((IAuthenticatedDrive)_currentDrive).UserAuthenticationStateChanged -= CurrentDrive_UserAuthenticationStateChanged;

        _currentDrive = null!;
    }

    /// <summary>
    /// Returns the flag, whether the currently used view can be closed or not.
    /// </summary>
    internal bool CanCloseView()
    {
        // An open cell edit is finished first so that its pending value can be counted in
        // _hasChanges before the decision is made.
        if (this.GridViewEditionHandler.IsInEditing)
        {
            this.GridViewEditionHandler.CommitOrCancelEdit(this._view.translationsGrid);
        }

        // With no pending changes the view closes without asking.
        if (!this._hasChanges)
        {
            return true;
        }

        Window window = Window.GetWindow(this._view);
        string messageText = this._localizationProvider.GetTranslation("teacherMsg2");
        string caption = this._localizationProvider.GetTranslation("teacherCaption1");

        // While the view is still in editing mode, the user is only asked to confirm. Any answer
        // other than No, including a dismissed dialog, allows closing and discards the changes.
        if (this._view.IsInEditing())
        {
            messageText = this._localizationProvider.GetTranslation("teacherMsg1");

            return this._messageWindowProvider.ShowDialog(window, messageText, caption, MessageBoxButton.YesNo) != MessageBoxResult.No;
        }

        // When the drive is not writable, the changes cannot be applied, so the user can only
        // confirm discarding them.
        if (!(bool)this._localizationReadingState)
        {
            messageText = this._localizationProvider.GetTranslation("teacherMsg4");

            return this._messageWindowProvider.ShowDialog(window, messageText, caption, MessageBoxButton.YesNo) != MessageBoxResult.No;
        }

        // Yes applies the changes and allows closing only if _hasChanges was cleared. That happens
        // when Apply reaches Read, which rebuilds the rows. A failed or disconnected Apply leaves
        // the flag true and keeps the view open. No closes without applying.
        if (this._messageWindowProvider.ShowDialog(window, messageText, caption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            this.Apply(window);

            return !this._hasChanges;
        }

        return true;
    }

    /// <summary>
    /// Logic to finish the input of a cell.
    /// </summary>
    internal void CellEditEnding(FrameworkElement editingElement, TextViewModel textViewModel, DataGridEditAction editAction)
    {
        // The typed text is copied only on a commit, and only when it differs from NewText.
        // Setting NewText raises PropertyChanged, which runs SynchronizeTexts for rows with the
        // same identifier.
        if (editAction == DataGridEditAction.Commit
            && editingElement is TextBox textBox
            && textViewModel is not null
            && textBox.Text != textViewModel.NewText)
        {
            textViewModel.NewText = textBox.Text;
        }

        // Recomputed here as well, because a cancelled edit or an unchanged commit raises no
        // PropertyChanged but can still follow an edit that did change something.
        this._hasChanges = this.Texts.Any(x => x.IsChanged);
        this.GridViewEditionHandler.IsInEditing = false;
    }

    /// <summary>
    /// Releases the resources held by this view model.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Repeated calls return at once. _disposed is set at the end, whether or not disposing is
        // true.
        if (this._disposed)
        {
            return;
        }

        base.Dispose(disposing);

        if (disposing)
        {
            // Clearing the view's delegates and DataContext stops the view from calling back into
            // or binding to this disposed instance.
            if (this._view is not null)
            {
                this._view.DataContext = null!;
                this._view.Dispose = null!;
                this._view.CanClose = null!;
            }

            this._view = null!;

            if (this._messageWindowProvider is not null)
            {
                this._messageWindowProvider.Dispose();
            }

            this._messageWindowProvider = null!;

            // ClearTexts and DetachDrive run before the services are released so that every event
            // subscription on the rows and the drive is removed.
            this.ClearTexts();
            this.DetachDrive();

            if (this._localizationParameterSource is not null)
            {
                this._localizationParameterSource.ConnectionChanged -= this.LocalizationParameterSource_ConnectionChanged;
            }

            if (this._localizableItemMapper is not null)
            {
                this._localizableItemMapper.Dispose();
            }

            this._localizableItemMapper = null!;

            if (this._localizableItemsService is not null)
            {
                this._localizableItemsService.Dispose();
            }

            this._localizableItemsService = null!;
            this._localizationParameterSource = null!;
            this._customLogger = null!;

            if (this._driveService is not null)
            {
                this._driveService.RefreshAllDrivesFinished -= this.DriveService_RefreshAllDrivesFinished;
                this._driveService = null!;
            }

            if (this._localizationProvider is not null)
            {
                this._localizationProvider.LanguageChanging -= this.LocalizationProvider_LanguageChanging;
            }

            this._server = null!;
            this._driveRepository = null!;
            this._localizationProvider = null!;
            this._driveAccessibilityService = null!;
        }

        this._disposed = true;
    }

    private bool CanApply(object e)
    {
        // A single row with an invalid new text disables Apply for the whole grid.
        bool hasInvalidTexts = this.Texts.Any(x => !x.IsValidNewText);

        // Apply needs all of these: connected, pending changes, loaded items, a writable drive and
        // no invalid text. UpdateTooltipApplyButton reports the first of the other conditions that
        // fails.
        return this._isConnected && this._hasChanges && this._editableItems is not null && (bool)this._localizationReadingState && !hasInvalidTexts;
    }

    private bool CanShowDrivePanelPreview(object e)
    {
        // Same condition as CanRead: an attached, connected drive whose user is authenticated.
        return this._currentDrive is not null && this._isConnected && ((IAuthenticatedDrive)this._currentDrive).IsUserAuthenticated;
    }

    private bool CanRead(object e)
    {
        return this._currentDrive is not null && this._isConnected && ((IAuthenticatedDrive)this._currentDrive).IsUserAuthenticated;
    }

    private void ClearTexts()
    {
        if (this.Texts is null)
        {
            return;
        }

        // Handlers are removed before the rows are dropped, so discarded rows no longer call
        // Text_PropertyChanged.
        this.Texts.ForEach(this.DetachText);
        this.Texts.Clear();
    }

    private bool DrivePanelPreview(ReadOnlyObservableCollection<object> items)
    {
        // Each item is cast with as, so items that are not TextViewModel reach the preview as null
        // entries.
        this._controlPanelPreviewWindowProvider.SetItems(items.Select(q => q as TextViewModel));

        return this._controlPanelPreviewWindowProvider.ShowDialog(null);
    }

    private void CurrentDrive_UserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs obj)
    {
        // Only a loss of authentication matters here. Gaining it needs no action.
        if (obj.IsUserAuthenticated)
        {
            return;
        }

        // Asks, via the event aggregator, for the view model of this type that is bound to the
        // given drive to be closed, because its commands require an authenticated user.
        this._eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(this.GetType(), obj.Drive));
    }

    private void AttachToCurrentDrive(int channel, int driveNode)
    {
        // Unsubscribing from the previous drive first prevents handlers from stacking when the
        // view model is reattached.
        this.DetachDrive();

        // GetDrive may return null. Then no events are wired, but the accessibility is still
        // recomputed for the null drive.
        this._currentDrive = this._driveService.GetDrive(channel, driveNode);

        if (this._currentDrive is not null)
        {
            this._currentDrive.DriveNotification += this.CurrentDrive_DriveNotification;
            ((IAuthenticatedDrive)this._currentDrive).UserAuthenticationStateChanged += this.CurrentDrive_UserAuthenticationStateChanged;
        }

        this.UpdateLocalizationReadingState(this._driveAccessibilityService.CanWriteToDrive(this._currentDrive));
    }

    /// <summary>
    /// The order matters: drive events and accessibility first, then the parameter source, the
    /// server's connection flag, and finally the items service, so that a following Read targets
    /// this channel and node.
    /// </summary>
    private void ConnectToDrive(int channel, int driveNode)
    {
        this.AttachToCurrentDrive(channel, driveNode);

        // Unsubscribing from the previous source before loading the new one keeps at most one
        // ConnectionChanged subscription.
        if (this._localizationParameterSource is not null)
        {
            this._localizationParameterSource.ConnectionChanged -= this.LocalizationParameterSource_ConnectionChanged;
        }

        this._localizationParameterSource = this._driveRepository.Load(channel, driveNode);

        if (this._localizationParameterSource is not null)
        {
            this._localizationParameterSource.ConnectionChanged += this.LocalizationParameterSource_ConnectionChanged;
        }

        this._isConnected = this._server.DriveConnected(channel, driveNode);

        this._localizableItemsService.AttachToDrive(channel, driveNode);
    }

    private void LocalizationParameterSource_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
    {
        try
        {
            // A common connect only re-evaluates write access. A status change or disconnect
            // updates _isConnected. Other event types change no state.
            switch (e.EventType)
            {
                case ConnectionEventType.CommonConnect:
                    this.UpdateLocalizationReadingState(this._driveAccessibilityService.CanWriteToDrive(this._currentDrive));
                    break;

                case ConnectionEventType.ConnectedStatusChanged:
                    this._isConnected = e.IsConnected;
                    break;

                case ConnectionEventType.Disconnected:
                    this._isConnected = false;
                    break;
            }
        }
        finally
        {
            // Runs for every event type, so tooltips and command states follow whatever was
            // updated above.
            this.UpdateTooltips();
        }
    }

    /// <summary>
    /// After the drive list is refreshed, the drive object may have been replaced. The connection
    /// is checked again and, when still connected, the drive is resolved once more and all
    /// subscriptions are rebuilt through ConnectToDrive.
    /// </summary>
    private void DriveService_RefreshAllDrivesFinished(object sender, EventArgs e)
    {
        try
        {
            if (this._currentDrive is null)
            {
                return;
            }

            this._isConnected = this._server.DriveConnected(this._currentDrive.Channel, this._currentDrive.DriveNode);

            if (!this._isConnected)
            {
                return;
            }

            IUiDrive drive = this._driveService.GetDrive(this._currentDrive.Channel, this._currentDrive.DriveNode);

            // The server still reports a connection, but the service no longer knows the drive, so
            // it is treated as disconnected.
            if (drive is null)
            {
                this._isConnected = false;
                return;
            }

            this.ConnectToDrive(drive.Channel, drive.DriveNode);
        }
        catch (Exception ex)
        {
            // Any failure during reconnection is logged and treated as a lost connection instead
            // of propagating from the event handler.
            this._customLogger.Error(this.GetType(), ex.Message);
            this._isConnected = false;
        }
        finally
        {
            this.UpdateTooltips();
        }
    }

    private void Apply(object e)
    {
        if (!this._isConnected)
        {
            return;
        }

        MouseWaitCursorExtension.SetCursorToWait();

        // Copies the edited values into the translation objects held by _editableItems.
        // UpdateEditableItems then sends those same objects to the drive.
        this.WriteChangedTranslations();

        // On failure the message is shown and Read is skipped, so the edited rows and _hasChanges
        // stay as they were and the user can retry.
        if (!this._localizableItemsService.UpdateEditableItems(this._editableItems))
        {
            this.ShowApplyFailedMessage();
            return;
        }

        // Only the first row's IsEnabled value is used for the contact info visibility switch, and
        // only when it has a value and that row is changed.
        TextViewModel? firstText = this.Texts.FirstOrDefault();

        if (firstText is not null && firstText.IsEnabled.HasValue && firstText.IsChanged)
        {
            if (!this._localizableItemsService.SwitchContactInfoVisibility(this._currentDrive.Channel, this._currentDrive.DriveNode, firstText.IsEnabled.Value))
            {
                this.ShowApplyFailedMessage();
                return;
            }
        }

        MouseWaitCursorExtension.SetCursorToWait();

        // A successful apply reloads everything from the drive, which rebuilds Texts and resets
        // _hasChanges from the fresh rows.
        this.Read();
    }

    private void CurrentDrive_DriveNotification(object sender, DriveNotificationEventArgs e)
    {
        if (e?.Notification is null)
        {
            return;
        }

        // Reference comparison ignores notifications from a drive that was replaced but whose
        // handler is still running.
        if (this._currentDrive != sender)
        {
            return;
        }

        // Only a change of the user lock state can change write access, so all other notifications
        // are ignored.
        if (!e.Notification.UserLockStateChanged)
        {
            return;
        }

        this.UpdateLocalizationReadingState(this._driveAccessibilityService.CanWriteToDrive(this._currentDrive));
    }

    private void ShowDrivePanelPreview(object e)
    {
        // The command parameter is expected to be the grid's read-only item collection. The result
        // of the preview dialog is not used.
        this.DrivePanelPreview(e as ReadOnlyObservableCollection<object>);
    }

    private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
    {
        // Tooltip texts come from translations, so they are rebuilt when the UI language changes.
        this.UpdateTooltips();
    }

    private void ReadTexts(object e)
    {
        this.Read();
    }

    private void Text_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Ignores the PropertyChanged events raised by SynchronizeTexts' own assignments, which
        // would otherwise start another synchronization pass.
        if (this._isSynchronizingTexts)
        {
            return;
        }

        if (this.Texts is null)
        {
            return;
        }

        // Only NewText and IsChanged affect synchronization and the pending-change state.
        if (e.PropertyName != nameof(TextViewModel.NewText) && e.PropertyName != nameof(TextViewModel.IsChanged))
        {
            return;
        }

        this.SynchronizeTexts(sender as TextViewModel);

        this._hasChanges = this.Texts.Any(x => x.IsChanged);

        this.UpdateTooltips();
    }

    /// <summary>
    /// Reads the localization configuration from the drive.
    /// </summary>
    private void Read()
    {
        MouseWaitCursorExtension.SetCursorToWait();

        try
        {
            // Old rows are detached and removed before loading, so a failed load leaves an empty
            // grid rather than stale rows.
            this.ClearTexts();

            this._editableItems = this._localizableItemsService.GetEditableItems();

            // A null result marks the configuration as unavailable. The finally block still runs,
            // and with Texts empty it sets _hasChanges to false.
            if (this._editableItems is null)
            {
                this.IsConfigurationAvailable = false;
                return;
            }

            foreach (LocalizableItem editItem in this._editableItems)
            {
                if (editItem is null)
                {
                    continue;
                }

                // A single item can map to several rows, and rows can share an identifier with
                // rows from other items. A null mapping is skipped.
                if (this._localizableItemMapper.Map(editItem) is not { } texts)
                {
                    continue;
                }

                texts.ForEach(this.AddText);
            }

            this.IsConfigurationAvailable = true;
        }
        finally
        {
            // Freshly mapped rows may already report IsChanged, so the flag is recomputed instead
            // of being reset to false.
            this._hasChanges = this.Texts.Any(x => x.IsChanged);

            this.UpdateTooltips();
        }
    }

    private void UpdateTooltips()
    {
        this.UpdateTooltipApplyButton();
        this.UpdateTooltipReadButton();

        // The enabled-state refresh is queued on the dispatcher rather than raised directly, so it
        // runs after the current handler returns, on the dispatcher's thread.
        this._dispatcherProxy.BeginInvoke(new Action(this.RaiseCommandsCanExecuteChanged), Array.Empty<object>());
    }

    private void UpdateLocalizationReadingState(DriveAccessibility driveAccessibility)
    {
        // Every change of write access refreshes the tooltips and command states, because CanApply
        // depends on it.
        this._localizationReadingState = driveAccessibility;

        this.UpdateTooltips();
    }

    private void ShowApplyFailedMessage()
    {
        string messageText = this._localizationProvider.GetTranslation("teacherMsg3");
        Window window = Window.GetWindow(this._view);
        string caption = this._localizationProvider.GetTranslation("teacherCaption3");

        this._messageWindowProvider.ShowDialog(window, messageText, caption, MessageBoxButton.OK);
    }

    /// <summary>
    /// The checks run in the same order as in CanApply, and the first failing one supplies the
    /// tooltip. For example, a disconnected drive with no changes shows the not-connected text. The
    /// tooltip is empty only when Apply's other conditions hold, even if invalid texts still
    /// disable it.
    /// </summary>
    private void UpdateTooltipApplyButton()
    {
        if (!this._isConnected)
        {
            this.ApplyTooltip = this._localizationProvider.GetTranslation("driveNotConnectedTooltip");
        }
        else if (!this._hasChanges)
        {
            this.ApplyTooltip = this._localizationProvider.GetTranslation("nothingToApplyTooltip");
        }
        else if (this._editableItems is null)
        {
            this.ApplyTooltip = this._localizationProvider.GetTranslation("currentDriveUnavailableTooltip");
        }
        else if (!(bool)this._localizationReadingState)
        {
            this.ApplyTooltip = this._localizationReadingState.Description;
        }
        else
        {
            this.ApplyTooltip = string.Empty;
        }
    }

    private void UpdateTooltipReadButton()
    {
        // Unlike CanRead, this ignores authentication, so an authenticated-but-missing user leaves
        // the tooltip empty while Read stays disabled.
        if (this._currentDrive is null || !this._isConnected)
        {
            this.ReadTooltip = this._localizationProvider.GetTranslation("driveNotConnectedTooltip");
            return;
        }

        this.ReadTooltip = string.Empty;
    }

    private void SynchronizeTexts(TextViewModel? model)
    {
        if (this._isSynchronizingTexts || model is null || this.Texts is null)
        {
            return;
        }

        try
        {
            this._isSynchronizingTexts = true;
            // Copies the edited value to every row with the same identifier whose value differs,
            // using a case-sensitive invariant comparison. For example, if rows A, B and C share
            // identifier 7 and A becomes "Start", B and C are set to "Start". A row that differs
            // only in letter case is also updated. ToList materializes the matches before they are
            // modified.
            Texts.Where(x => x is not null && x.Identifier == model.Identifier && string.Compare(x.NewText, model.NewText, false, CultureInfo.InvariantCulture) != 0).ToList()
                .ForEach(x => x.NewText = model.NewText);
        }
        finally
        {
            this._isSynchronizingTexts = false;
        }
    }

    private void WriteChangedTranslations()
    {
        if (this.Texts is null || this._editableItems is null)
        {
            return;
        }

        // Maps each identifier to its new text. Only the first row per identifier is taken, which
        // is enough because SynchronizeTexts keeps rows with the same identifier equal.
        Dictionary<uint, string> newTexts = new Dictionary<uint, string>();

        foreach (TextViewModel text in this.Texts)
        {
            if (!newTexts.ContainsKey(text.Identifier))
            {
                newTexts.Add(text.Identifier, text.NewText);
            }
        }

        // Example: rows {5:"A", 5:"A", 9:"B"} give {5:"A", 9:"B"}. A translation with id 9 holding
        // "C" becomes "B", one with id 5 holding "A" is left as is, and ids 0 or 12 are skipped.
        foreach (Translation translation in this._localizableItemsService.GetAllTranslations(this._editableItems))
        {
            if (translation is null || translation.Id == 0u || !newTexts.ContainsKey(translation.Id))
            {
                continue;
            }

            // Case-sensitive comparison, so a change in letter case alone counts as a change and
            // is written.
            if (string.Compare(translation.Translated, newTexts[translation.Id], false, CultureInfo.InvariantCulture) == 0)
            {
                continue;
            }

            translation.Translated = newTexts[translation.Id];
        }
    }

    private object OnViewDispose()
    {
        this.Dispose();
        // The view's dispose delegate expects a return value. There is none to report, so null is
        // returned.
        return null!;
    }

    private void DetachText(TextViewModel text)
    {
        if (text is not null)
        {
            text.PropertyChanged -= this.Text_PropertyChanged;
        }
    }

    private void RaiseCommandsCanExecuteChanged()
    {
        // Makes the bound controls query CanRead and CanApply again after the state they depend on
        // has changed.
        this.ReadCommand?.RaiseCanExecuteChanged();
        this.ApplyCommand?.RaiseCanExecuteChanged();
    }
    #endregion
}
