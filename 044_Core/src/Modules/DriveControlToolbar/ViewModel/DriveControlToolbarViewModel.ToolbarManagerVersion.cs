using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.DriveControlToolbar.View;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using DataFormats = System.Windows.DataFormats;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    /// <summary>
    /// Represents the ViewModel for the Drive Control Toolbar, managing the drive controls and their interactions.
    /// </summary>
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable,
        IDriveControlToolbarManager
    {
        #region Fields and Properties
        private static readonly ICustomLogger Logger = CustomLoggerFactory.GetLogger<DriveControlToolbarViewModel>();

        private bool _disposed;
        private string _newContentString;
        private DriveStepConfiguration _driveStepConfiguration;

        // Busy indicator state
        private bool _isBusy;
        private string _busyContent;


        /// <summary>
        /// Gets or sets the new content string for display in the view.
        /// </summary>
        public string NewContentString
        {
            get => _newContentString;
            set
            {
                _newContentString = value;
                FirePropertyChanged(nameof(NewContentString));
            }
        }

        /// <summary>
        /// Gets or sets the configuration for the drive step commands.
        /// </summary>
        public DriveStepConfiguration DriveStepConfiguration
        {
            get => _driveStepConfiguration;
            set
            {
                _driveStepConfiguration = value;
                FirePropertyChanged(nameof(DriveStepConfiguration));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the application is in a busy state
        /// (to show a global spinner overlay).
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    FirePropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text shown while the application is busy.
        /// </summary>
        public string BusyContent
        {
            get => _busyContent;
            set
            {
                if (_busyContent != value)
                {
                    _busyContent = value;
                    FirePropertyChanged(nameof(BusyContent));
                }
            }
        }

        /// <summary>
        /// Occurs when drive parameter source has been loaded or changed.
        /// </summary>
        public EventHandler ActiveDriveChanged { get; set; }

        /// <summary>
        /// Indicates whether the Step Configuration button is visible.
        /// </summary>
        public bool IsStepConfigurationButtonVisible { get; private set; }
        #endregion

        #region WPF binding properties for active drive
        /// <summary>
        /// Gets the reference value of the active drive.
        /// </summary>
        public string Reference => ActiveDrive?.Reference?.ToString();
        /// <summary>
        /// Gets the active reference value of the active drive.
        /// </summary>
        public string ActiveReference => ActiveDrive?.ActiveReference?.ToString();
        /// <summary>
        /// Gets a value indicating whether the active drive is locally controlled.
        /// </summary>
        public bool IsLocal => ActiveDrive?.IsLocal ?? false;
        /// <summary>
        /// Gets a value indicating whether the remote control is not available.
        /// </summary>
        public bool IsRemoteUnavailable => !(ActiveDrive?.IsLocalRequestDisabled == true);
        /// <summary>
        /// Gets a value indicating whether the active drive is connected.
        /// </summary>
        public bool IsConnected => ActiveDrive?.IsConnected == true;

        /// <summary>
        /// Gets the maximum reference value for the active drive.
        /// If the drive does not support min/max values, it returns a default maximum value.
        /// </summary>
        public double ReferenceMaxValue => ActiveDrive is IUiDrive uiDrive ? uiDrive.ReferenceMaxValue : Helpers.DefaultMaxValue;
        /// <summary>
        /// Gets the minimum reference value for the active drive.
        /// If the drive does not support min/max values, it returns a default minimum value.
        /// </summary>
        public double ReferenceMinValue => ActiveDrive is IUiDrive uiDrive ? uiDrive.ReferenceMinValue : Helpers.DefaultMinValue;
        /// <summary>
        /// Gets the reference unit of the active drive.
        /// </summary>
        public virtual string ReferenceUnit => ActiveDrive?.ReferenceUnit;
        /// <summary>
        /// Gets the direction of the active drive.
        /// </summary>
        public bool Direction => ActiveDrive?.Direction == true;

        /// <summary>
        /// Gets the actual speed of the active drive.
        /// If the drive is null, it returns "N/A".
        /// </summary>
        public string ActualSpeedRpm => (ActiveDrive as IUiDrive)?.SpeedActual ?? Consts.NotAvailable;
        /// <summary>
        /// Gets a value indicating whether the active drive supports minimum and maximum values for reference.
        /// </summary>
        public bool SupportsMinMaxValues => ActiveDrive is IUiDrive uiDrive && uiDrive.SupportsMinMaxValues;

        /// <summary>
        /// Updates the UI properties related to the active drive.
        /// </summary>
        protected void PropertiesChanged()
        {
            FirePropertyChanged(
            nameof(Reference),
            nameof(ActiveReference),
            nameof(IsLocal),
            nameof(IsRemoteUnavailable),
            nameof(IsConnected),
            nameof(ReferenceMaxValue),
            nameof(ReferenceMinValue),
            nameof(ReferenceUnit),
            nameof(Direction),
            nameof(ActualSpeedRpm),
            nameof(SupportsMinMaxValues),
            nameof(IsStepConfigurationButtonVisible)
            );
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveControlToolbarViewModel"/> class.
        /// </summary>
        /// <param name="viewInstance">The view instance associated with this ViewModel.</param>
        public DriveControlToolbarViewModel(DriveControlToolbarView viewInstance) : base(viewInstance)
        {
            Logger.Info("DriveControlToolbarViewModel did start");

            ActiveDriveChanged = OnActiveDriveChanged;
            Mediator.Instance.Register(OnActivateDriveControlBlocking, ViewModelMessages.ActivateDriveControlBlocking);
            Mediator.Instance.Register(OnProjectOpened, ViewModelMessages.ProjectOpened);

            if (!InstanceContainer.DisableToolBar)
            {
                // Removing the handler before adding it keeps the drive service from holding two
                // subscriptions if the handler is already attached, which would run every
                // active-drive change twice.
                ServiceContainer.DriveCommandService.ActiveDriveChanged -= ActiveDriveChanged;
                ServiceContainer.DriveCommandService.ActiveDriveChanged += ActiveDriveChanged;

                // Runs the handler once by hand so the bindings reflect whatever drive is already
                // active when the toolbar is built, without waiting for the next change event.
                ActiveDriveChanged(this, EventArgs.Empty);
                // The view's child controls are set through the application dispatcher, so the
                // view setup and slider hook run after the constructor returns, not inline.
                ServiceContainer.IApplicationDispatcher.InvokeAsync(() =>
                {
                    View.imgIdRunStatus.Visibility = Visibility.Collapsed;
                    View.imgAppRunStatus.Visibility = Visibility.Collapsed;

                    View.drivesActiveDrive.EnableLocalControl = true;
                    View.drivesActiveDrive.EnableReference = true;
                    View.drivesActiveDrive.EnableStart = true;
                    View.drivesActiveDrive.EnableStop = true;
                    View.drivesActiveDrive.EnableCoastStop = true;
                    View.drivesActiveDrive.EnableReset = true;
                    View.drivesActiveDrive.EnableSetReference = true;
                    View.drivesActiveDrive.LocalRemoteControlControllable = true;

                    // AddHandler on the slider catches the thumb's drag deltas, so the value
                    // tooltip follows the thumb while it is dragged.
                    View.sliderReference.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(SliderReferenceOnPreviewDeltat));

                    SetIconsForManualDriveControlElements();
                });
            }
            else
            {
                // When the toolbar is disabled, no drive events are subscribed and ActiveDrive
                // always yields null; only the control flags are set, synchronously and with local
                // control turned off.
                View.drivesActiveDrive.EnableLocalControl = false;
                View.drivesActiveDrive.EnableReference = true;
                View.drivesActiveDrive.EnableStart = true;
                View.drivesActiveDrive.EnableStop = true;
                View.drivesActiveDrive.EnableCoastStop = true;
                View.drivesActiveDrive.EnableReset = true;
                View.drivesActiveDrive.EnableSetReference = true;
                View.drivesActiveDrive.LocalRemoteControlControllable = true;
            }
            Logger.Info("DriveControlToolbarViewModel was started successfully");
        }
        #endregion

        #region Private Methods

        private static void OnProjectOpened(object obj)
        {
            Logger.Info("OnProjectOpened event received.");

            if (obj is bool hide)
            {
                // A true payload shows the commissioning dialog and false collapses it. Any other
                // payload only logs an error and leaves the visibility unchanged.
                ModalDialogControls.CommissioningDialogVisibility = hide ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                Logger.Error("OnProjectOpened received unexpected parameter type. Expected bool.");
            }
        }

        /// <summary>
        /// Handles changes to the active drive, updating the UI accordingly.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">Event data.</param>
        private void OnActiveDriveChanged(object sender, EventArgs eventArgs)
        {
            Logger.Info("Active drive was changed");

            // The type test is made on the sender, not on the event arguments, so raisers of this
            // event pass the DriveControlItemChangedEventArgs as the sender. Any other sender,
            // except this view model itself for the initial refresh, is ignored completely.
            var args = sender as DriveControlItemChangedEventArgs;
            if (args != null || ReferenceEquals(sender, this))
            {
                Logger.Info($"Changed Item: {args?.ActiveItem}");

                if (ActiveDrive != null)
                {
                    // Removing before adding leaves exactly one PropertyChanged subscription on
                    // the drive even when the same drive is reported active again.
                    ActiveDrive.PropertyChanged -= OnActiveDriveOnPropertyChanged;
                    ActiveDrive.PropertyChanged += OnActiveDriveOnPropertyChanged;

                    // The refresh is queued on the dispatcher in addition to the direct
                    // PropertiesChanged call below, so the bindings are read again once the
                    // drive's state has settled.
                    ServiceContainer.IApplicationDispatcher.BeginInvoke(new Action(PropertiesChanged));
                }

                View.drivesActiveDrive.DriveNodeIsEnabled = true;

                // Configuration button is visible only if there are drives present.
                bool visible = ServiceContainer.DriveCollection != null && ServiceContainer.DriveCollection.Count > 0;
                IsStepConfigurationButtonVisible = visible;

                PropertiesChanged();


                // Show the busy overlay while the step configuration order is created
                if (sender is DriveItemChangedEventArgs driveArgs &&
                    driveArgs.Item == RaisedItem.DriveStepConfigurationCreateOrder)
                    IsBusy = true;
            }
        }

        private void SliderReferenceOnPreviewDeltat(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var slider = sender as Slider;
            if (slider == null)
            {
                Logger.Error("Reference slider is not available.");
                return;
            }

            var hoverText = new System.Windows.Controls.TextBlock();
            hoverText.FontSize = 16;
            hoverText.FontWeight = FontWeights.Bold;
            hoverText.HorizontalAlignment = HorizontalAlignment.Left;
            hoverText.VerticalAlignment = VerticalAlignment.Center;
            hoverText.Margin = new Thickness(10, 10, 0, 0);
            hoverText.Text =
                $"{Math.Round(slider.Value, 3, MidpointRounding.ToEven)} [{ReferenceUnit?.ToString() ?? string.Empty}]";

            ToolTip tip = new ToolTip();
            tip.Content = hoverText;
            // The tooltip is shifted by the thumb position minus half the slider's desired height,
            // so that it sits roughly over the thumb.
            tip.HorizontalOffset = GetRelativeThumbMousePos(slider) - slider.DesiredSize.Height / 2;

            // A new ToolTip is built and opened on every drag delta and replaces the slider's
            // previous one.
            tip.IsOpen = true;
            slider.ToolTip = tip;
        }

        /// <summary>
        /// Sets icons for the manual drive control elements in the view.
        /// </summary>
        private void SetIconsForManualDriveControlElements()
        {
            var iconContainer = ServiceContainer.IIconConatiner;

            View.drivesActiveDrive.ResetImage = iconContainer.GetIconByName("Reset-16x16.png");
            View.drivesActiveDrive.CoastStopImage = iconContainer.GetIconByName("CoastStop-16x16.png");
            View.drivesActiveDrive.SetRemoteImage = iconContainer.GetIconByName("setToRemote.png");
            View.drivesActiveDrive.SetLocalImage = iconContainer.GetIconByName("setToLocal.png");
            View.drivesActiveDrive.StopImage = iconContainer.GetIconByName("Stop-16x16.png");
            View.drivesActiveDrive.ReferenceImage = iconContainer.GetIconByName("SetReference-16x16.png");
            View.drivesActiveDrive.StartImage = iconContainer.GetIconByName("Start-16x16.png");

            // Clearing the style first makes the next assignment a real change even when the same
            // resource instance is found again.
            View.drivesActiveDrive.ActualSpeedStyle = null;
            View.drivesActiveDrive.ActualSpeedStyle = (Style)View.TryFindResource("styleTextActualSpeed");
        }

        #endregion

        #region Commands
        /// <summary>
        /// Gets the command to reset alarms.
        /// </summary>
        public ICommand ResetAlarmsCommand => new DelegateBaseCommand(ResetAlarms);
        /// <summary>
        /// Gets the command to stop the motor.
        /// </summary>
        public ICommand StopMotorCommand => new DelegateBaseCommand(StopMotor);
        /// <summary>
        /// Gets the command to start the motor.
        /// </summary>
        public ICommand StartMotorCommand => new DelegateBaseCommand(StartMotor);
        /// <summary>
        /// Gets the command to coast stop the motor.
        /// </summary>
        public ICommand CoastStopMotorCommand => new DelegateBaseCommand(CoastStopMotor);
        /// <summary>
        /// Gets the command to set the blocking state of the drive control.
        /// </summary>
        public ICommand SetActiveDriveControlBlockingCommand => new DelegateBaseCommandParam(SetActiveDriveControlBlock);
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles property changes in the active drive, updating the UI accordingly.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnActiveDriveOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null PropertyName means "all properties". The refresh below runs in every case.
            if (e.PropertyName != null)
            {
                Logger.Debug($"PropertyChanged name:{e.PropertyName}");
            }
            PropertiesChanged();
        }

        /// <summary>
        /// Activates the blocking state for the drive control, preventing user interactions until the control is released.
        /// </summary>
        /// <param name="obj">Event data indicating whether to block control.</param>
        private void OnActivateDriveControlBlocking(object obj)
        {
            if (obj is ActiveDriveControlBlockEventArgs args)
            {
                // A blocking request disables the whole toolbar view. Releasing the block enables
                // it again.
                View.IsEnabled = !args.BlockControl;
            }
        }

        #endregion
        #region Dispose Pattern

        /// <summary>
        /// Disposes the resources used by the ViewModel.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the resources used by the ViewModel.
        /// </summary>
        /// <param name="disposing">True if disposing managed resources; otherwise, false.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // With the toolbar disabled, no event subscription was made, so there is nothing
                // to remove. In that case _disposed stays false.
                if (InstanceContainer.DisableToolBar)
                {
                    return;
                }

                ServiceContainer.DriveCommandService.ActiveDriveChanged -= ActiveDriveChanged;
                _disposed = true;
            }
        }
        #endregion
    }
}
