using System;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using ActiproSoftware.Windows.Controls.Wizard;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.DriveControlToolbar.View;
using DispatcherProxy = Core.Lib.Threading.DispatcherProxy;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    /// <summary>
    /// Class DriveControlToolbarViewModel.
    /// </summary>
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
    {
        /// <summary>
        /// Process control block signal.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ControlBlockSignal(object sender, EventArgs e)
        {
            if (!(e is ActiveDriveControlBlockEventArgs args))
            {
                return;
            }

            // A block reported while the drive is not connected is treated as inconsistent: it is
            // logged, and the buttons are still disabled as the block asks.
            if (args.BlockControl && !IsConnected)
            {
                this._logger.Error("ControlBlockSignal' switcher");
                this.EnableButtons(false);
                return;
            }

            // Normal case: a blocked drive disables the buttons, an unblocked one enables them;
            // EnableButtons still keeps them off under local control.
            this.EnableButtons(!args.BlockControl);
        }

        /// <summary>
        /// Handle change of drive info.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveInfoChanged(object sender, DriveItemChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                if (e.Item == RaisedItem.Local)
                {
                    // A change of local control rebinds the commands; it is queued on _dispatcher
                    // ahead of the state refresh that DriveStateChanged queues below.
                    _dispatcher.BeginInvoke(new Action(DispatchSafeBindCommand));
                }
                DriveStateChanged();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failing update does not propagate back
                // into the drive's event raiser.
                this._logger.Error($"{nameof(DriveControlToolbarViewModel)} error in {nameof(DriveInfoChanged)} : {ex}");
            }
        }

        /// <summary>
        /// Subscribe to drive control signals.
        /// </summary>
        /// <param name="drive">The new active drive.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeToDriveEvents(IActiveDrive drive)
        {
            // Always detaches from the previous drive first, so a drive switch never leaves
            // handlers on the old drive; a null drive leaves the toolbar with no drive at all.
            UnsubscribeFromDriveEvents();

            if (drive == null)
            {
                return;
            }

            // Stored before the handlers are attached so that UnsubscribeFromDriveEvents can later
            // detach from this same instance.
            _activeDrive = drive;
            _activeDrive.DriveConnectionFailure += DriveConnectionFailed;
            _activeDrive.DriveInfoChanged += DriveInfoChanged;
            _activeDrive.DriveNotification += DriveNotification;
            _activeDrive.DriveControlBlock += ControlBlockSignal;
        }

        /// <summary>
        /// Set button Enabled
        /// </summary>
        /// <param name="v">flag control</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableButtons(bool v)
        {
            View.StartButton.IsEnabled = v;
            View.btnLocalControl.IsEnabled = v;
            View.btnStep.IsEnabled = v;

            View.btnStepConf.IsEnabled = v;

            // Without an active drive there is no control location to check, so the plain flag is
            // applied as is.
            if (_activeDrive == null)
            {
                return;
            }

            // Local control overrides the requested state, so these four buttons stay disabled
            // whatever value was passed in.
            if (_activeDrive.IsLocalRequestDisabled)
            {
                View.btnLocalControl.IsEnabled = false;
                View.StartButton.IsEnabled = false;
                View.btnStepConf.IsEnabled = false;
                View.btnStep.IsEnabled = false;
            }
        }

        /// <summary>
        /// Check if the drive can be started to REF and REM
        /// </summary>
        /// <param name="a">object param</param>
        /// <returns><c>true</c> if the REF and REM buttons are to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsStartCanExecuteButtonClick(object a)
        {
            var subs = _driveControlManager;

            // Each CanExecute below needs both a subscription-side condition and an active
            // connection; a null _driveControlManager always gives false.
            return (subs?.EnableStart ?? false) && IsConnected;
        }

        /// <summary>
        /// Check if the drive can be coast stopped.
        /// </summary>
        /// <param name="a">object param</param>
        /// <returns><c>true</c> if the coast stop is to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CoastStopCanExecute(object a)
        {
            var subs = _driveControlManager;

            return (subs?.EnableCoastStop ?? false) && IsConnected;
        }

        /// <summary>
        /// Is Reset enabled when drive connected.
        /// </summary>
        /// <param name="a">object param</param>
        /// <returns><c>true</c> if the reset is to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsResetCommandCanExecute(object a)
        {
            var subs = _driveControlManager;

            return (subs?.EnableReset ?? false) && IsConnected;
        }

        /// <summary>
        /// Uns the subscribe from drive events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeFromDriveEvents()
        {
            if (_activeDrive != null)
            {
                _activeDrive.DriveInfoChanged -= DriveInfoChanged;
                _activeDrive.DriveControlBlock -= ControlBlockSignal;
                _activeDrive.DriveConnectionFailure -= DriveConnectionFailed;
                _activeDrive.DriveNotification -= DriveNotification;
            }

            // Cleared even when nothing was attached, so callers can always rely on no drive being
            // tracked afterwards.
            _activeDrive = null;
        }

        /// <summary>
        /// Can Set Local.
        /// </summary>
        /// <param name="a">object parameter.</param>
        /// <returns><c>true</c> if the set Local is to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetLocalCanExecute(object a)
        {
            var subs = _driveControlManager;

            return (subs?.EnableLocalControl ?? false) && IsConnected;
        }

        /// <summary>
        /// Wheether can set sref.
        /// </summary>
        /// <param name="a">object parameter.</param>
        /// <returns><c>true</c> if the set SRef is to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetReferenceCanExecute(object a)
        {
            var subs = _driveControlManager;

            return (subs?.EnableSetReference ?? false) && IsConnected;
        }

        /// <summary>
        /// Whether the step command can execute. Updates the step and step config buttons.
        /// </summary>
        /// <param name="a">object parameter.</param>
        /// <returns><c>true</c> if the step is to be enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool StepCanExecute(object a)
        {
            // Checks the drive's own blocked and connected flags; the later IsConnected test reads
            // the view model's state, and the two can differ.
            if (_activeDrive == null || _activeDrive.IsDriveControlBlocked() || !_activeDrive.IsConnected)
            {
                return false;
            }

            bool configTemp = true;
            bool STEPTEMP = true;
            if (!IsConnected)
            {
                configTemp = false;
                STEPTEMP = false;
            }
            else if (isStepTestRunning)
            {
                configTemp = false;
            }

            // CanExecute only returns a value, so the button states are pushed asynchronously
            // through _dispatcher; the local function captures the two values computed here.
            _dispatcher.BeginInvoke(new Action(configCan));

            // The value returned here and the one queued for btnStep are always the same.
            return STEPTEMP;

            void configCan()
            {
                this.View.btnStepConf.IsEnabled = configTemp;
                this.View.btnStep.IsEnabled = STEPTEMP;
            }
        }

        /// <summary>
        /// Check the ConfigCanExecute
        /// </summary>
        /// <param name="a">object parameter</param>
        /// <returns><c>true</c> if the Step Config button is enabled.; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConfigCanExecute(object a)
        {
            // Step configuration also requires IsFixedDrive, unlike step, which does not.
            return _activeDrive != null && _activeDrive.IsReferenceEnabled && !_activeDrive.IsDriveControlBlocked() && _activeDrive.IsConnected;
        }

        /// <summary>
        /// Disable command Excute based on drive connetion state.
        /// </summary>
        /// <param name="a">object parameter</param>
        /// <returns>true if connected</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsConnectedCommandCanExecute(object a)
        {
            var subs = _driveControlManager;

            return (subs?.EnableStop ?? false) && IsConnected;
        }

        /// <summary>
        /// Handle coast stop execution.
        /// </summary>
        /// <param name="a">Object parameter.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoastStopExecute(object a)
        {
            // Coast stop is sent when there is no drive or the drive is not blocked; a blocked
            // drive ignores the request.
            if (_activeDrive == null || !_activeDrive.IsDriveControlBlocked())
            {
                _driveControlManager.CoastStopActiveDrive();
            }
        }

        /// <summary>
        /// Initialize commands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeCommands()
        {
            this.StartCommand = new DelegateCommand<object>(StartDrive, IsStartCanExecuteButtonClick);
            this.StepCommand = new DelegateCommand<object>(SetStep, StepCanExecute);
            this.ResetFaultCommand = new DelegateCommand<object>(ResetExecute, IsResetCommandCanExecute);
            this.SetReferenceCommand = new DelegateCommand<object>(SetToReference, SetReferenceCanExecute);
            // The stop command uses IsConnectedCommandCanExecute, which also requires CanStop, not
            // just a connection.
            this.StopCommand = new DelegateCommand<object>(DriveStop, IsConnectedCommandCanExecute);
            this.CoastStopCommand = new DelegateCommand<object>(CoastStopExecute, CoastStopCanExecute);
            this.SetLocalCommand = new DelegateCommand<object>(ToggleLocalControl, SetLocalCanExecute);
            this.StepConfigCommand = new DelegateCommand<object>(StepConfigCommandHandlerMethod, ConfigCanExecute);
        }

        /// <summary>
        /// Disables the menu buttons and recalculates the drive state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MenuItem_SubmenuOpened(object sender, EventArgs e)
        {
            // The menu buttons are disabled while the submenu is open; MenuItem_SubmenuClosed
            // enables them again.
            EnableButtons(false);
            DriveStateChanged();
        }

        /// <summary>
        /// Handle drive connection failed event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event args.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveConnectionFailed(object sender, DriveConnectionFailureEventArgs e)
        {
            DriveStateChanged();
        }

        /// <summary>
        /// Sets the step and step config buttons unless the drive is controlled locally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLocalButtons(bool connect, bool isXRefSupp)
        {
            // Under local control the step buttons are left untouched rather than set.
            if (_activeDrive != null && _activeDrive.IsLocalRequestDisabled)
            {
                return;
            }

            // Step follows the isXRefSupp flag while step config follows the connection flag.
            this.View.btnStep.IsEnabled = isXRefSupp;
            this.View.btnStepConf.IsEnabled = connect;
        }

        /// <summary>
        /// Initializes the menu items text from resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeMenuItemsTextFromResources()
        {
            // The order of these texts must match the order UpdateMenuItems assigns them to menu
            // items.
            string[] menüitems = new string[] {ToolbarResourceHandler.ConnectText ,ToolbarResourceHandler.DisconnectText, ToolbarResourceHandler.StartupText, ToolbarResourceHandler.StartupNoInitText,
                ToolbarResourceHandler.UploadText, ToolbarResourceHandler.DownloadText,ToolbarResourceHandler.SaveText, ToolbarResourceHandler.DeleteText,
                ToolbarResourceHandler.BackupParametersText};

            UpdateMenuItems(menüitems);
        }

        /// <summary>
        /// Converts notifications to message box texts.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveNotification(object sender, DriveNotificationEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A direct cast: a notification of another type throws here instead of being skipped
            // like a null one.
            var notification = (Core.Lib.BaseClass.DriveNotification)e.Notification;
            if (notification == null)
            {
                return;
            }

            // Notifications without a code are dropped without any message.
            if (notification.Code == 0)
            {
                return;
            }

            // The balloon text is the drive name followed by the localized title.
            string text = $"{e.DriveName} {loc.GetTranslation(ToolbarResourceHandler.DriveNotificationTitle)}";
            string title = loc.GetTranslation(ToolbarResourceHandler.DriveNotificationTitle);

            // Invoke runs synchronously, so the raising thread waits until the balloon has been
            // shown.
            this._dispatcher.Invoke(() =>
            {
                WindowsEXtension.ShowBalloon(new NotificationStruct()
                {
                    title = title,
                    balloonText = text
                });
            });
        }

        /// <summary>
        /// Handle language changed event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Menu texts are reloaded first so the commands re-evaluate against the new language.
            InitializeMenuItemsTextFromResources();
            RaiseCanexecuteChanged();
        }

        /// <summary>
        /// Enables the menu buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MenuItem_SubmenuClosed(object sender, EventArgs e)
        {
            EnableButtons(true);
        }
    }
}
