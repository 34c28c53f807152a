/*
 * Hosts a drive control strip: a board picker plus local-control, reset, start, stop and
 * reference-setting controls for the drive on the chosen board. Connection events from the
 * connectivity service rebuild the board list, and picking a board wraps that board's drive in an
 * active-drive object whose change events refresh the UI. Every refresh goes through
 * SetControlStates to UpdateUserInterface, which reads the shared activeDrive and connectedDrive
 * fields to decide which controls are enabled or visible. The active drive and all subscriptions
 * are released on disconnect, on application closing and in Dispose.
 */
namespace DRAVEVIO.DriveStartup.Controls.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using DriveConnectorAPI.DriveConnectivity;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Unity;
    using Services.Api;
    using Services.Api.Device;
    using Services.Api.Drive;
    using Utils;
    using Utils.Extensions.FormsExtensions;
    using DRAVEVIO.WizardEngine.Api.Events;
    using Controls.Api.Common;
    using global::Core.Lib.Interface;
    using global::Core.Services;
    using ResourcesLib.Languages;

    using WizardEngine;
    using WizardEngine.Steps;
    using Action = System.Action;

    /// <summary>
    /// The drive controller.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Maintainability", 
        "CA1506:AvoidExcessiveClassCoupling", 
        Justification = "Reviewed. Suppression is OK here.")]
    public partial class DriveControler : UserControl, IComponentTextInitialization, IWizardView
    {
        /// <summary>
        /// Stores the UI service.
        /// </summary>
        private readonly IUIService uiService;

        /// <summary>
        /// Localisation service to get access of the current active drive.
        /// </summary>
        private readonly IActiveDriveService activeDriveServiceLocalisation;

        /// <summary>
        /// The drive connectivity service
        /// </summary>
        private readonly IDriveConnectivityService driveConnectivityService;

        /// <summary>
        /// The tool tip
        /// </summary>
        private readonly ToolTip toolTip;

        /// <summary>
        /// The logger service.
        /// </summary>
        private readonly IDSLoggerManager loggerService;

        /// <summary>
        /// The active drive.
        /// </summary>
        private IActiveDrive activeDrive;

        /// <summary>
        /// Subscription for application closing.
        /// </summary>
        private SubscriptionToken eventSubscriptionToken;

        /// <summary>
        /// The subscriptionToken to unsubscribe in the dispose method.
        /// </summary>
        private SubscriptionToken languageSubscriptionToken;

        /// <summary>
        /// The connected derive.
        /// </summary>
        private IChannelInfo connectedDrive;

        /// <summary>
        /// Token for the StepAppliedEvent subscription, which refreshes the reference tooltip after
        /// each applied wizard step; it is disposed and nulled in Dispose.
        /// </summary>
        private SubscriptionToken stepApplied;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveControler"/> class.
        /// </summary>
        /// <param name="unity">The unity.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="uiService">The UI service.</param>
        /// <param name="driveConnectivityService">The communication service.</param>
        /// <param name="applicationLanguageChangedEvent">
        /// The application language changed event.
        /// </param>
        /// <param name="loggerManager">
        /// The logger manager.
        /// </param>
        public DriveControler(
            Unity.IUnityContainer unity, 
            IEventAggregator eventAggregator, 
            IUIService uiService, 
            IDriveConnectivityService driveConnectivityService, 
            Services.Api.ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager)
        {
            // This tooltip is used only for the reference limits text on numericReference; the
            // buttons use toolTipControl, which InitializeComponent creates.
            this.toolTip = new ToolTip();
            this.loggerService = loggerManager;
            // The null-conditional call leaves the service null when no container is passed;
            // ReleaseActiveDrive tolerates that through its own null-conditional access.
            this.activeDriveServiceLocalisation = unity?.Resolve<IActiveDriveService>();
            this.driveConnectivityService = driveConnectivityService;
            this.uiService = uiService;

            // The designer controls must exist before InitializeComponentText assigns their
            // translated tooltips and texts.
            this.InitializeComponent();
            this.InitializeComponentText();

            this.eventSubscriptionToken = eventAggregator.GetEvent<ApplicationClosingEvent>()
                    .Subscribe(this.OnApplicationClosing);

            this.stepApplied = eventAggregator.GetEvent<StepAppliedEvent>().Subscribe(this.StepApplied);

            // The language handler runs on the UI thread, and the final true asks Prism to hold a
            // strong reference, so the token must be disposed explicitly.
            this.languageSubscriptionToken =
                applicationLanguageChangedEvent.Subscribe(this.OnLanguageChanged, ThreadOption.UIThread, true);

            this.driveConnectivityService.ConnectionStatusChanged += this.DriveSettingsServiceOnConnectionStatusChanged;
            this.driveConnectivityService.Disconnecting += this.DriveSettingsServiceTokenOnDisconnecting;

            // Populating the board list selects index 0 when any board exists, which raises
            // SelectedIndexChanged and creates the first active drive before SetControlStates
            // runs.
            this.UpdateConnectionState();
            this.SetControlStates();
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public virtual System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Sets the translated texts of the buttons and labels.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // The language event can still fire after disposal, so touching the controls here is
            // skipped once the control is disposed.
            if (this.IsDisposed)
            {
                return;
            }

            this.toolTipControl.SetToolTip(this.buttonStopDrive, Translator.Translate("#lblDriveStop"));
            this.toolTipControl.SetToolTip(this.buttonStartDrive, Translator.Translate("#lblDriveStart"));
            this.toolTipControl.SetToolTip(this.buttonResetDrive, Translator.Translate("#lblDriveReset"));
            this.toolTipControl.SetToolTip(this.buttonUpdateDrive, Translator.Translate("#lblDriveUpdate"));
            this.toolTipControl.SetToolTip(this.buttonLocalControl, Translator.Translate("#lblDriveContinue"));
            this.referenceUnit.Text = Translator.Translate("#lblReferenceUnit");
            this.labelHoldRequest.Text = Translator.Translate("#lblHoldRequest");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached before the active drive is cleaned up, so a late connectivity
            // event cannot repopulate the board list while disposal runs.
            if (this.driveConnectivityService != null)
            {
                this.driveConnectivityService.ConnectionStatusChanged -=
                    this.DriveSettingsServiceOnConnectionStatusChanged;
                this.driveConnectivityService.Disconnecting -=
                    this.DriveSettingsServiceTokenOnDisconnecting;
            }

            if (this.eventSubscriptionToken != null)
            {
                this.eventSubscriptionToken.Dispose();
                // Each token is nulled after disposal so that a second Dispose call skips it.
                this.eventSubscriptionToken = null;
            }

            if (this.stepApplied != null)
            {
                this.stepApplied.Dispose();
                this.stepApplied = null;
            }

            if (this.languageSubscriptionToken != null)
            {
                this.languageSubscriptionToken.Dispose();
                this.languageSubscriptionToken = null;
            }

            this.CleanUpActiveDrive();

            // The components container, which owns toolTipControl, is disposed only on explicit
            // disposal, not from a finalizer path.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when [application closing].
        /// </summary>
        /// <param name="e">The event argument</param>
        private void OnApplicationClosing(ApplicationClosingEventArgument e)
        {
            // If another subscriber cancels the close, the drive is left as it is; otherwise the
            // release is marshalled to the GUI thread.
            if (e.Cancel == false)
            {
                this.InvokeOnGui(this.ReleaseActiveDrive);
            }
        }

        private void buttonComboId_SelectionChanged(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            var selecteItem = cb.SelectedItem as ComboBoxItem;
            if (selecteItem == null)
            {
                return;
            }

            // The old drive is disposed and the new one created before connectedDrive is switched,
            // and SetControlStates runs last so it sees both fields for the same board.
            this.UpdateActiveDrive(selecteItem);
            this.connectedDrive = selecteItem.Channel;
            this.SetControlStates();
        }

        private void DriveSettingsServiceOnConnectionStatusChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Connection events can arrive on a worker thread; the handler re-posts itself
                // asynchronously to the UI thread and returns, so the update runs only on the UI
                // thread.
                this.BeginInvoke((Action)(() => this.DriveSettingsServiceOnConnectionStatusChanged(sender, e)));
                return;
            }

            this.UpdateConnectionState();
        }

        private void UpdatePanelVisibility()
        {
            // The reference and start/stop panel appears only while this application holds local
            // control and the board's channel is connected; comparing first avoids setting Visible
            // when nothing changed.
            var isVisible = this.IsActiveDriveLocal() && this.IsChannelConnected();
            if (this.driveControlPanel.Visible != isVisible)
            {
                this.driveControlPanel.Visible = isVisible;
            }
        }

        private void DriveSettingsServiceTokenOnDisconnecting(object sender, EventArgs eventArgs)
        {
            this.InvokeOnGui(this.ReleaseActiveDrive);
        }

        /// <summary>
        /// The clean up active drive.
        /// </summary>
        private void CleanUpActiveDrive()
        {
            if (this.activeDrive != null)
            {
                // The change handler is detached before disposal so the old drive cannot trigger a
                // UI refresh afterwards; disposal happens only if the drive implements
                // IDisposable.
                this.activeDrive.DriveInfoChanged -= this.UpdateActiveDriveOnDriveInfoUpdated;
                (this.activeDrive as IDisposable)?.Dispose();
            }

            this.activeDrive = null;
        }

        private string GetYellowToolTipText()
        {
            if (this.activeDrive == null)
            {
                return string.Empty;
            }

            // The format yields "<limits label>: <min label> {min} {unit}, <max label> {max}
            // {unit}"; with unit rpm and limits 0 and 1500 the tail reads "... 0 rpm, ... 1500
            // rpm".
            var refrenceLimits = this.GetReferenceLimits();
            var warning = string.Format(
                "{3}: {4} {1} {0}, {5} {2} {0}",
                this.activeDrive.ReferenceUnit,
                refrenceLimits.Item1,
                refrenceLimits.Item2,
                Translator.Translate("#lblReferenceLimits"),
                Translator.Translate("#lblMin"),
                Translator.Translate("#lblMax"));
            return warning;
        }

        private Tuple<double, double> GetReferenceLimits()
        {
            // Item1 is the minimum and Item2 the maximum; with no active drive the range falls
            // back to 0 through double.MaxValue.
            return new Tuple<double, double>(
                this.activeDrive?.ReferenceMinValue ?? 0.0,
                this.activeDrive?.ReferenceMaxValue ?? double.MaxValue);
        }

        private void UpdateConnectionState()
        {
            // The whole user control is greyed out while no device is connected, and the board
            // list is rebuilt on every status change.
            this.Enabled = this.driveConnectivityService.IsConnectedToDevice;
            this.PopulateBoardComboBox();
        }

        private bool IsChannelConnected()
        {
            // A missing channel counts as Unknown, so this returns false when no board is
            // selected.
            var boardPlatform = this.connectedDrive?.BoardPlatform ?? BoardPlatformType.Unknown;
            if (boardPlatform == BoardPlatformType.Unknown)
            {
                return false;
            }

            var channelStatus = this.connectedDrive?.ChannelStatus ?? ChannelStatus.Unknown;
            // Any channel status other than Unknown or Disconnected is treated as connected.
            return channelStatus != ChannelStatus.Unknown && channelStatus != ChannelStatus.Disconnected;
        }

        private bool IsActiveDriveLocal()
        {
            // A missing drive counts as not local.
            return this.activeDrive?.IsLocal ?? false;
        }

        private void ButtonResetDriveOnClick(object sender, EventArgs e)
        {
            if (this.activeDrive == null)
            {
                return;
            }

            this.activeDrive.ResetFaults();
        }

        private void ButtonUpdateDriveOnClick(object sender, EventArgs e)
        {
            this.UMAEnableButtonOnClick();
        }

        private void ButtonStartDriveOnClick(object sender, EventArgs e)
        {
            if (this.activeDrive == null)
            {
                return;
            }

            this.activeDrive.Start();
        }

        private void ButtonStopDriveOnClick(object sender, EventArgs e)
        {
            if (this.activeDrive == null)
            {
                return;
            }

            this.activeDrive.Stop();
        }

        private void ButtonLocalControlOnClick(object sender, EventArgs e)
        {
            // The same button toggles local control, so its action depends on the drive's current
            // IsLocal state.
            if (this.IsActiveDriveLocal())
            {
                this.ReleaseLocalControl();
            }
            else
            {
                this.TakeLocalControl();
            }
        }

        private void PopulateBoardComboBox()
        {
            // With no service or no boards the list ends up empty, no item is selected, and the
            // active drive stays null, so the drive buttons stay disabled.
            IEnumerable<Board> boards = this.driveConnectivityService?.Boards ?? Enumerable.Empty<Board>();
            // The previous drive is released before the items are cleared, because the rebuilt
            // list creates a fresh drive object through the selection handler.
            this.CleanConnectedDrives();
            this.buttonComboBoardId.Items.Clear();

            foreach (var board in boards)
            {
                this.buttonComboBoardId.Items.Add(new ComboBoxItem(board));
            }

            if (this.buttonComboBoardId.Items.Count > 0)
            {
                // Setting index 0 raises SelectedIndexChanged, which creates the active drive for
                // the first board.
                this.buttonComboBoardId.SelectedIndex = 0;
            }
        }

        private void ReleaseLocalControl()
        {
            try
            {
                this.loggerService.LogInformation(nameof(this.ReleaseLocalControl));
                this.activeDrive.RemoveFromLocalControl();
            }
            catch (Exception exception)
            {
                // On failure the error is logged, the user sees a translated message, and the
                // controls are refreshed to the drive's current state.
                this.loggerService.LogError(exception);
                MessageBox.Show(
                    Translator.Translate("#msgRemoveFromLocalControlFailed"),
                    Translator.Translate("#lblError"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                this.SetControlStates();
            }
        }

        private void CleanConnectedDrives()
        {
            this.CleanUpActiveDrive();
            this.connectedDrive = null;
        }

        private void UMAEnableButtonKeyPress(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the reference box applies the value exactly like the update
            // button.
            if (e.KeyCode == Keys.Return)
            {
                this.UMAEnableButtonOnClick();
            }
        }

        private void UpdateActiveDrive(ComboBoxItem item)
        {
            this.CleanUpActiveDrive();

            // A board with no drive leaves activeDrive null, which disables start, stop and reset.
            if (item?.Board?.Drive == null)
            {
                return;
            }

            this.activeDrive = new global::Core.Services.Drive(item.Board.Drive);
            // Every change reported by the drive triggers a full UI refresh.
            this.activeDrive.DriveInfoChanged += this.UpdateActiveDriveOnDriveInfoUpdated;
        }

        private void ReleaseActiveDrive()
        {
            // Local control is given up only when this drive holds it and its name differs from
            // the drive the active-drive service reports as active; the drive the service reports
            // keeps local control.
            if (this.IsActiveDriveLocal()
                && this.activeDriveServiceLocalisation?.ActiveDriveName != this.activeDrive?.Name)
            {
                this.ReleaseLocalControl();
            }

            // Afterwards both the drive and the channel are cleared, so the refresh shows
            // everything disconnected.
            this.CleanConnectedDrives();
            this.SetControlStates();
        }

        private void UpdateActiveDriveOnDriveInfoUpdated(object sender, global::Core.Lib.Events.DriveItemChangedEventArgs eventArgs)
        {
            this.SetControlStates();
        }

        private void UpdateResetButton()
        {
            // Resetting is offered only while the channel is connected and the drive reports a
            // fault.
            var isEnabled = this.IsChannelConnected() && (this.activeDrive?.IsFault ?? false);
            if (this.buttonResetDrive.Enabled != isEnabled)
            {
                this.buttonResetDrive.Enabled = isEnabled;
            }
        }

        private void UpdateReferenceLimits()
        {
            // The limits are read on the calling thread and applied to the text box asynchronously
            // on the GUI thread.
            var limits = this.GetReferenceLimits();
            this.BeginInvokeOnGui(() =>
                {
                    this.numericReference.Min = limits.Item1;
                    this.numericReference.Max = limits.Item2;
                });
        }

        private void UMAEnableButtonOnClick()
        {
            // Blank text means no new value was entered, so nothing is sent.
            var isvalid = !string.IsNullOrWhiteSpace(this.numericReference.Text);
            if (!isvalid)
            {
                return;
            }

            if (this.activeDrive == null)
            {
                return;
            }

            // The reference box is cleared after sending, and the calling thread is blocked for
            // one second before the drive's reference is read back into the label and the limits
            // refreshed.
            this.activeDrive.SetReference(this.numericReference.Value);
            this.numericReference.Text = string.Empty;
            Thread.Sleep(1000);
            this.SetReferenceTextBox();
            this.UpdateReferenceLimits();
        }

        private void UpdateReferenceToolTip()
        {
            var toolTipText = this.GetYellowToolTipText();
            this.toolTip.SetToolTip(this.numericReference, toolTipText);
        }

        private void UpdateStartStopButtons()
        {
            // Start and stop share one rule: both are disabled with no drive, with a drive in
            // fault, or when the drive has local requests disabled.
            var isDisabled = this.activeDrive == null
                             || this.activeDrive.IsFault
                             || this.activeDrive.IsLocalRequestDisabled;
            this.buttonStartDrive.Enabled = !isDisabled;
            this.buttonStopDrive.Enabled = !isDisabled;
        }

        private void StepApplied(IWizardStep wizatdStep)
        {
            // Posted asynchronously to the GUI thread because the step event may be raised from
            // another thread.
            this.BeginInvokeOnGui(this.UpdateReferenceToolTip);
        }

        private void TakeLocalControl()
        {
            try
            {
                this.loggerService.LogInformation(nameof(this.TakeLocalControl));
                this.activeDrive.SetToLocalControl();
            }
            catch (Exception exception)
            {
                this.loggerService.LogError(exception);
                MessageBox.Show(
                    Translator.Translate("#msgSetToLocalControlFailed"),
                    Translator.Translate("#lblError"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                this.SetControlStates();
            }
        }

        private void UpdateLocalControlButton()
        {
            // Local control can be toggled only while the selected board's channel is connected.
            var isEnabled = this.IsChannelConnected();
            if (this.buttonLocalControl.Enabled != isEnabled)
            {
                this.buttonLocalControl.Enabled = isEnabled;
            }
        }

        private void SetReferenceTextBox()
        {
            if (this.activeDrive == null)
            {
                return;
            }

            var referenceText = string.Empty;
            try
            {
                // The active reference is preferred; if it is null the plain reference is shown,
                // and if reading throws, the fallback text from the designer is shown instead.
                referenceText = this.activeDrive.ActiveReference ?? this.activeDrive.Reference;
            }
            catch
            {
                referenceText = "#Active reference cannot be read";
            }

            this.BeginInvokeOnGui(() => this.reference.Text = referenceText);
        }

        private void SetControlStates()
        {
            // Every refresh goes through InvokeOnGui, the same route the closing and disconnect
            // handlers use.
            this.InvokeOnGui(this.UpdateUserInterface);
        }

        private void OnLanguageChanged(Services.Api.ApplicationLanguageChangedEventArgument e)
        {
            // The control's own texts are refreshed first, then every nested control that supports
            // translation does the same.
            this.InitializeComponentText();

            foreach (IComponentTextInitialization control in this.GetAllSubControls<IComponentTextInitialization>())
            {
                control.InitializeComponentText();
            }
        }

        private void UpdateUserInterface()
        {
            var isLocal = this.IsActiveDriveLocal();
            this.UpdateLocalControlButton();
            this.UpdateResetButton();
            this.UpdatePanelVisibility();
            // The board picker is locked while this application holds local control, so the board
            // cannot be switched away from a locally controlled drive.
            this.buttonComboBoardId.Enabled = !isLocal;
            this.UpdateStartStopButtons();
            // The reference value, limits and tooltip matter only under local control, because the
            // panel holding them is hidden otherwise.
            if (!isLocal)
            {
                return;
            }

            this.SetReferenceTextBox();
            this.UpdateReferenceLimits();
            this.UpdateReferenceToolTip();
        }

        /// <summary>
        /// An entry of the board selection list.
        /// </summary>
        private class ComboBoxItem
        {
            /// <summary>
            /// Wraps a board for the picker list; a null board is accepted and shown as having no
            /// channel.
            /// </summary>
            public ComboBoxItem(Board board)
            {
                this.Board = board;
            }

            public virtual Board Board { get; private set; }

            public virtual IChannelInfo Channel
            {
                get
                {
                    if (this.Board == null)
                    {
                        return null;
                    }

                    return this.Board.Channel;
                }
            }

            /// <summary>
            /// The combo box shows this text for each entry; it is "No channel" when the board or
            /// its channel is missing.
            /// </summary>
            public override string ToString()
            {
                if (this.Channel == null)
                {
                    return "No channel";
                }

                return this.Channel.Name;
            }
        }
    }
}
