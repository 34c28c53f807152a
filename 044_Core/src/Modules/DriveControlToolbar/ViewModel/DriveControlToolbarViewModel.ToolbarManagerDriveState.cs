/*
 * Runs a timed drive step: it applies a temporary change, either an offset on the drive reference
 * or a new parameter value, holds it on a background worker, then puts the original value back. It
 * also keeps the toolbar's enable state in line with each phase. ExecuteDriveStep disables
 * stepping while the worker runs. The worker's wait loop polls the drive status and the shared
 * isStepRunning flag. On completion, UpdateDriveState is called again through dispatcherProxy to
 * re-enable both config and step.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.DriveControlToolbar.View;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.ComponentModel;
using System.Diagnostics;

using System.Threading;
using System.Windows;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
    {
        /// <summary>
        /// Pushes both flags to StepConfig and mirrors stepCanExecute into SelectedDriveState for
        /// binding. The repeat commands re-query CanExecute only when stepping becomes disabled.
        /// </summary>
        void UpdateDriveState(bool configCanExecute, bool stepCanExecute)
        {
            StepConfig.SetDriveState(configCanExecute, stepCanExecute);

            if (configCanExecute)
            {
                // When configuration becomes available again, any previously collected step
                // parameters are discarded.
                StepConfiguration.Parameters.Clear();
            }

            if (stepCanExecute == false)
            {
                RepeatStepCommand.RaiseCanExecuteChanged();
                RepeatStepsCommand.RaiseCanExecuteChanged();
            }

            SelectedDriveState = stepCanExecute;
            OnPropertyChanged(() => SelectedDriveState);
        }

        /// <summary>
        /// Set true just before the worker starts and false in its completion handler; clearing it
        /// while the worker waits ends the hold early.
        /// </summary>
        bool isStepRunning;

        void ExecuteDriveStep(IDriveParameter param)
        {
            // A null parameter puts the toolbar back to config-enabled, step-disabled, with no
            // drive change.
            if (param == null)
            {
                UpdateDriveState(true, false);
                return;
            }

            if (param.Id == "TorqueStepEnablePar")
            {
                return;
            }

            // The original reference is captured before any change so that the restore step can
            // return to it.
            var refOrg = activeDrive.References.ReferenceValue;
            var refStep = Convert.ToDouble(param.Value);
            var refDur = Convert.ToInt32(StepConfiguration.StepDuration);

            // A zero step or zero duration, for example refStep 0 with refDur 500, starts no
            // worker and just re-enables stepping on the dispatcher.
            if (refStep == 0.0 || refDur == 0)
            {
                dispatcherProxy.BeginInvoke(() =>
                {
                    UpdateDriveState(false, true);
                });
            }
            else
            {
                isStepRunning = true;

                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = false;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += (a, b) =>
                {
                    // Set step reference
                    if (StepConfiguration.SelectedStep == DriveStepCommandType.Repeated)
                    {
                        // Repeated steps are relative: with refOrg 100 and refStep 5 the reference
                        // becomes 105 and later returns to 100. Other step types write refStep to
                        // the parameter as an absolute value.
                        activeDrive.SetReference(refOrg + refStep);
                    }
                    else
                    {
                        param.Value = refStep;
                    }

                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    #region Wait duration
                    // refDur is in milliseconds. The loop spins with Thread.Yield and stops early
                    // if the drive stops, disconnects, faults, or isStepRunning is cleared.
                    while (sw.ElapsedMilliseconds < refDur)
                    {
                        Thread.Yield();

                        if (this.activeDrive.IsRunning == false)
                        {
                            break;
                        }

                        if (this.activeDrive.IsConnected == false)
                        {
                            break;
                        }

                        if (this.activeDrive.IsFault == true)
                        {
                            break;
                        }

                        if (!isStepRunning)
                        {
                            break;
                        }
                    }
                    #endregion

                    // Any exception during the restore is swallowed, so the completion handler
                    // still runs and the toolbar is re-enabled.
                    try
                    {
                        // Go back to reference
                        if (StepConfiguration.SelectedStep == DriveStepCommandType.Repeated)
                        {
                            activeDrive.SetReference(refOrg);
                        }
                        else
                        {
                            param.Value = refOrg;
                        }
                    }
                    catch { }
                };
                backgroundWorker.RunWorkerCompleted += (a, b) =>
                {
                    isStepRunning = false;
                    dispatcherProxy.BeginInvoke(() =>
                    {
                        UpdateDriveState(true, true);
                    });
                };
                backgroundWorker.RunWorkerAsync();
            }
        }

        void ExecuteStep()
        {
            // Title and text are captured before Message is cleared, because the dialog lambda
            // runs later on the dispatcher. Clearing it means each message is shown only once.
            if (string.IsNullOrWhiteSpace(StepConfiguration.Message) == false)
            {
                string title = DisplayRepeatStepResult();
                string text = StepConfiguration.Message;

                dispatcherProxy.BeginInvoke(() =>
                {
                    var messageBox = new TorvimexMessageBox();
                    messageBox.DialogTitle = title;
                    messageBox.DialogOkButtonText = loc.GetTranslation(ErrorResources.OK);
                    messageBox.MessageText = text;
                    messageBox.ShowButtons = DialogEnums.ButtonShowType.OkOnly;
                    messageBox.DialogCanResizeWithGrip = true;
                    messageBox.ShowDialog();
                });

                StepConfiguration.Message = string.Empty;
            }
        }
    }
}
