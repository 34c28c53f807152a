/*
 * Handles the drive control toolbar's button actions: start, stop, toggling local control, setting
 * a reference value and starting a step test on a background worker. Each action first returns
 * early when the active drive reports control as blocked, then passes the work to
 * _driveControlManager or to the drive itself. After local control changes,
 * DispatchSafeBindCommand refreshes command state and rebinds every toolbar button so the view
 * follows the new mode. SaveButtonStates and RestoreButtonStates share the saved fields, so Save
 * must run before Restore; otherwise Restore writes default values. The isStepTestRunning flag is
 * shared between step clicks and the worker's completion handler.
 */
using DRAVEVIO.Drives.DriveBase;
using ActiproSoftware.Windows.Controls.Docking;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.UsageAnalytics;
using Core.Modules.DriveControlToolbar.View;
using Core.UserControls.Dialogs;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
    {
        // Step test running; a second step click while set cancels it.
        private bool isStepTestRunning;

        // Button states kept by SaveButtonStates for RestoreButtonStates.
        private Visibility savedLocalControlVisibility, savedResetFaultVisibility, savedStartVisibility, savedStopVisibility, savedCoastStopVisibility, savedSetReferenceVisibility, savedStepConfVisibility, savedStepVisibility;
        private Style savedLocalControlStyle;
        /// <summary>
        /// Only content that is a UserControl is kept: the as-casts in SaveButtonStates store null
        /// for any other content, and restoring then sets Content to null.
        /// </summary>
        private UserControl savedResetFaultContent, savedStartContent, savedStopContent, savedCoastStopContent;
        /// <summary>
        /// Kept as a binding rather than a value, so restoring re-attaches the link to its source
        /// instead of a fixed snapshot of the text.
        /// </summary>
        private Binding savedSetReferenceContentBinding;

        /// <summary>
        /// Refreshes the commands and then rebinds each toolbar command through _dispatcher, so the
        /// button bindings match the drive's current control state.
        /// </summary>
        private void DispatchSafeBindCommand()
        {
            RaiseCanexecuteChanged();
            // Each bind is a separate _dispatcher.Invoke call made in the order shown, covering
            // all eight toolbar commands.
            _dispatcher.Invoke(new Action(BindStartCommand));
            _dispatcher.Invoke(new Action(BindStopCommand));
            _dispatcher.Invoke(new Action(BindCoastStopCommand));
            _dispatcher.Invoke(new Action(BindResetFaultCommand));
            _dispatcher.Invoke(new Action(BindLocalControlCommand));
            _dispatcher.Invoke(new Action(BindSetReferenceCommand));
            _dispatcher.Invoke(new Action(BindStepCommand));
            _dispatcher.Invoke(new Action(BindStepConfCommand));
        }

        private void StartDrive(object a)
        {
            // A null _activeDrive does not stop the call; only a drive that reports blocked
            // control does.
            if (_activeDrive != null && _activeDrive.IsDriveControlBlocked())
                return;

            _driveControlManager.StartActiveDrive();
        }

        private void RestoreButtonStates()
        {
            // With no view, there is nothing to write, and the saved fields stay as they are.
            if (base.View == null)
                return;

            base.View.btnLocalControl.Visibility = savedLocalControlVisibility;
            base.View.btnLocalControl.Style = savedLocalControlStyle;
            base.View.btnResetFault.Visibility = savedResetFaultVisibility;
            base.View.btnResetFault.Content = savedResetFaultContent;
            base.View.StartButton.Visibility = savedStartVisibility;
            base.View.StartButton.Content = savedStartContent;
            base.View.StopButton.Visibility = savedStopVisibility;
            base.View.StopButton.Content = savedStopContent;
            base.View.CoastStopButton.Visibility = savedCoastStopVisibility;
            base.View.CoastStopButton.Content = savedCoastStopContent;
            base.View.btnSetReference.Visibility = savedSetReferenceVisibility;
            // A null saved binding means the button had no Content binding at save time, so the
            // current binding is left in place rather than cleared.
            if (savedSetReferenceContentBinding != null)
                base.View.btnSetReference.SetBinding(ContentControl.ContentProperty, savedSetReferenceContentBinding);
            base.View.btnStepConf.Visibility = savedStepConfVisibility;
            base.View.btnStep.Visibility = savedStepVisibility;
        }

        private void SaveButtonStates()
        {
            // Without a view, the previous snapshot is kept unchanged.
            if (base.View == null)
                return;

            savedLocalControlVisibility = base.View.btnLocalControl.Visibility;
            savedLocalControlStyle = base.View.btnLocalControl.Style;
            savedResetFaultVisibility = base.View.btnResetFault.Visibility;
            savedResetFaultContent = base.View.btnResetFault.Content as UserControl;
            savedStartVisibility = base.View.StartButton.Visibility;
            savedStartContent = base.View.StartButton.Content as UserControl;
            savedStopVisibility = base.View.StopButton.Visibility;
            savedStopContent = base.View.StopButton.Content as UserControl;
            savedCoastStopVisibility = base.View.CoastStopButton.Visibility;
            savedCoastStopContent = base.View.CoastStopButton.Content as UserControl;
            savedSetReferenceVisibility = base.View.btnSetReference.Visibility;
            // GetBindingBase returns null when no binding is set, and that null is stored; the
            // explicit cast expects a plain Binding.
            savedSetReferenceContentBinding = (Binding)BindingOperations.GetBindingBase(base.View.btnSetReference, ContentControl.ContentProperty);
            savedStepConfVisibility = base.View.btnStepConf.Visibility;
            savedStepVisibility = base.View.btnStep.Visibility;
        }

        private void ToggleLocalControl(object a)
        {
            if (_driveControlManager == null)
                return;
            if (_activeDrive == null)
                return;
            if (!_activeDrive.IsConnected)
                return;
            if (_activeDrive.IsDriveControlBlocked())
                return;

            // A drive already under local control is released; otherwise local control is
            // requested unless the drive disables such requests. Both successful paths rebind
            // commands and then rewrite the reference box from ActiveDriveActiveReference.
            if (_activeDrive.IsLocal)
            {
                _driveControlManager.RemoveActiveDriveFromLocalControl();
                DispatchSafeBindCommand();
                SetReferenceText(ActiveDriveActiveReference);
                return;
            }

            // A refusal is only logged: no message is shown and commands are not rebound.
            if (_activeDrive.IsLocalRequestDisabled)
            {
                _logger.Warn("Local control denied by the drive.");
                return;
            }

            _driveControlManager.SetActiveDriveToLocalControl();
            DispatchSafeBindCommand();
            SetReferenceText(ActiveDriveActiveReference);
        }

        private void SetToReference(object a)
        {
            if (_activeDrive != null && _activeDrive.IsDriveControlBlocked())
                return;

            try
            {
                // A null parameter makes ToString throw NullReferenceException, which is handled
                // below as no value given. Parsing uses the current culture, so "1.5" reads as 1.5
                // only where '.' is the decimal separator.
                double reference = double.Parse(a.ToString());
                _driveControlManager.SetReferenceToActiveDrive(reference);
            }
            catch (FormatException ex)
            {
                // Invalid text and out-of-range values show the same translated message and are
                // logged as errors, while a missing value only produces a warning.
                MessageBox.Show(loc.GetTranslation("REFERENCE_VALUE_INVALID"));
                _logger.Error("{0}: {1}", typeof(DriveControlToolbarViewModel), "Reference value has an invalid format: " + ex);
            }
            catch (NullReferenceException)
            {
                _logger.Warn("No reference value given.");
            }
            catch (OverflowException ex)
            {
                MessageBox.Show(loc.GetTranslation("REFERENCE_VALUE_INVALID"));
                _logger.Error("{0}: {1}", typeof(DriveControlToolbarViewModel), "Reference value is out of range: " + ex);
            }
        }

        private void SetReferenceText(string reference)
        {
            // Null and empty both become string.Empty, so the text box never receives null.
            base.View.tbxReference.Text = !string.IsNullOrEmpty(reference) ? reference : string.Empty;
        }

        private void DriveStop(object a)
        {
            if (_activeDrive != null && _activeDrive.IsDriveControlBlocked())
                return;

            _driveControlManager.StopActiveDrive();
        }

        private void SetStep(object a)
        {
            double refOrg = 0, refStep = 0, refDur = 0;
            IDriveParameter param = null;

            // The analytics event is published before any guard, so it is recorded even when the
            // click is refused or only clears a running test.
            _analyticsCollector.PublishEventData("Set step",
                _analyticsCollector.PropertiesFactory.GetNameProperty(StepConfiguration.SelectedStep.ToString()), null);

            if (_activeDrive != null && _activeDrive.IsDriveControlBlocked())
                return;

            // A click while the flag is set clears it and returns without starting another worker.
            if (isStepTestRunning)
            {
                isStepTestRunning = false;
                return;
            }

            if (StepConfiguration.SelectedStep == DriveStepCommandType.Unknown)
                return;

            // Only speed and torque steps look up a drive parameter, and a null result abandons
            // the step; other step types skip this lookup.
            if (StepConfiguration.SelectedStep == DriveStepCommandType.Speed
                || StepConfiguration.SelectedStep == DriveStepCommandType.Torque)
            {
                param = GetDriveParameter();
                if (param == null)
                    return;
            }

            // refOrg is derived from the step configuration and the text currently in the
            // reference box. A step value or duration of exactly 0 ends the method before the flag
            // is set; for example, StepValue 10 with StepDuration 0 starts nothing.
            refOrg = GetRefOrg(StepConfiguration, base.View.tbxReference.Text);
            refStep = StepConfiguration.StepValue;
            refDur = StepConfiguration.StepDuration;
            if (refStep == 0 || refDur == 0)
                return;

            // Set before the worker starts, so a click during the run is handled by the
            // early-return branch above.
            isStepTestRunning = true;
            _dispatcher.Invoke(new Action(delegate ()
            {
            }));

            // The worker runs on a thread-pool thread, so the 4-second wait in DoWork does not
            // block the UI thread.
            BackgroundWorker StepThread = new BackgroundWorker();
            StepThread.WorkerSupportsCancellation = false;
            StepThread.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                // The worker clears faults before starting. It starts only when the drive is not
                // under local control, then waits 4000 ms, about 4 seconds, for the drive to come up.
                _activeDrive.ResetFaults();

                if (_driveControlManager != null && !_activeDrive.IsLocal)
                {
                    _activeDrive.Start();
                    Thread.Sleep(4000);
                }
            };
            // The flag is cleared whether DoWork finished or threw. An exception from ResetFaults
            // or Start arrives here as e.Error and is logged and shown in a message box.
            StepThread.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
            {
                isStepTestRunning = false;
                if (e.Error != null)
                {
                    _logger.Error("{0}: {1}", typeof(DriveControlToolbarViewModel), "Step test failed: " + e.Error);
                    MessageBox.Show(e.Error.Message);
                }
            };
            // Returns at once; the flag stays set until the completion handler runs.
            StepThread.RunWorkerAsync();
        }
    }
}
