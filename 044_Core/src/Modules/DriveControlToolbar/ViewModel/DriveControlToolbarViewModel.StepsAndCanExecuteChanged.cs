/*
 * Handles the toolbar's step features and command refresh for the active drive.
 * FillStepSelectionList clears StepConfiguration.StepOptionsPropList and refills it from the
 * drive's reference settings and from parameters found through _driveAdapterContainer and
 * GetParameterModelData, then picks a default step type. StepConfigCommandHandlerMethod opens a
 * dialog seeded from that list and StepConfiguration, writes the user's choices back and calls
 * ApplyStepConfigSettings. The remaining methods forward coast stop to _driveControlManager, copy
 * the active reference into the view, and ask single commands to re-query CanExecute.
 */
using System;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.UsageAnalytics;
using Core.Modules.DriveControlToolbar.View;
using Core.UserControls.Dialogs;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    public partial class DriveControlToolbarViewModel : ViewModelBase<DriveControlToolbarView>, IDisposable, IDriveControlToolbarManager
    {
        /// <summary>
        /// Does nothing without an active drive or while the drive is running. The dialog works
        /// with step display names, so the selected enum is turned into its name before opening and
        /// the chosen name is turned back into an enum after OK.
        /// </summary>
        private void StepConfigCommandHandlerMethod(object commandParam)
        {
            if (_activeDrive == null || _activeDrive.IsRunning)
            {
                return;
            }

            // Records that the step configuration dialog was opened; no form data is attached.
            _analyticsCollector.PublishFormData("StepConfigurationDialog", null);
            // Runs before the dialog is built, so every value read from StepConfiguration below
            // comes after this call.
            UpdateStepConfigSettings();

            // If SelectedStep matches no listed option, configText stays empty and the dialog is
            // given an empty selection.
            var configText = "";
            foreach (var item in StepConfiguration.StepOptionsPropList)
            {
                if (item.type == StepConfiguration.SelectedStep)
                {
                    configText = item.displayName;
                    break;
                }
            }
            var torqueValue = StepConfiguration.StepValue;
            var duration = StepConfiguration.StepDuration;
            // FillStepSelectionList sets this unit text from the Workspace_Step_Empty translation.
            var emptyText = StepConfiguration.StepDurationUnit;
            var torqueStepEnable = StepConfiguration.TorqueStepEnable;
            var dialog = new StepConfigurationDialog(StepConfiguration.StepOptionsPropList, configText, torqueValue, duration, emptyText, torqueStepEnable);
            dialog.DialogTitle = loc.GetTranslation("Workspace_StepConfig");
            dialog.ShowButtons = DialogEnums.ButtonShowType.Both;

            // CreateCustomWindow counts a closed window like Cancel, which goes to the else branch.
            if (dialog.CreateCustomWindow())
            {
                // These locals are nullable so the check below can reject a dialog whose controls
                // returned no value.
                int? localCurrentStepDuration = null;
                bool? localTorqueStepEnable = null;
                double? localCurrentTorqueValue = null;

                // A selected item that is not a string gives null here, which ends the handler
                // without changes.
                var stepIndex = dialog.stepTypeCombo.SelectedItem as String;

                localCurrentTorqueValue = dialog.stepValue.Value;

                localCurrentStepDuration = dialog.stepDuration.Value;

                localTorqueStepEnable = dialog.torqueStepEnableCheck.IsChecked;

                // The window is closed before validation, so the early return below still leaves
                // it closed.
                dialog.Close();

                // A missing step name, value or duration aborts without touching StepConfiguration
                // or calling ApplyStepConfigSettings. A null checkbox state is allowed through.
                if (String.IsNullOrEmpty(stepIndex) || !localCurrentTorqueValue.HasValue || !localCurrentStepDuration.HasValue)
                {
                    return;
                }

                // Maps the chosen display name back to its step type. If no option matches,
                // SelectedStep keeps its old value while the numbers below are still stored.
                using (var itemEnumerator = StepConfiguration.StepOptionsPropList.GetEnumerator())
                {
                    while (itemEnumerator.MoveNext())
                    {
                        var optionItem = itemEnumerator.Current;
                        if (stepIndex == optionItem.displayName)
                        {
                            StepConfiguration.SelectedStep = optionItem.type;
                            break;
                        }
                    }
                }

                StepConfiguration.StepValue = localCurrentTorqueValue.Value;
                StepConfiguration.StepDuration = localCurrentStepDuration.Value;
                StepConfiguration.TorqueStepEnable = localTorqueStepEnable;
                // Called only after all four StepConfiguration values are set, so it sees the
                // complete new configuration.
                ApplyStepConfigSettings();
            }
            else
            {
                // Cancel leaves StepConfiguration unchanged.
                dialog.Close();
            }
        }

        private void CoastStopCommandHandlerMethod(object commandParam)
        {
            // No _activeDrive check is made here; the call goes straight to the drive control
            // manager.
            _driveControlManager.CoastStopActiveDrive();
        }

        /// <summary>
        /// Without an active drive nothing happens and the previous list stays. Otherwise options
        /// are added in a fixed order (reference, speed, torque), so the first one available
        /// becomes the default step below.
        /// </summary>
        private void FillStepSelectionList()
        {
            if (_activeDrive != null)
            {
                StepConfiguration.StepOptionsPropList.Clear();

                var referenceText = loc.GetTranslation("Workspace_Step_Reference");
                var speedText = loc.GetTranslation("Workspace_Step_Speed");
                var torqueText = loc.GetTranslation("Workspace_Step_Torque");
                StepConfiguration.StepDurationUnit = loc.GetTranslation("Workspace_Step_Empty");

                var activeDriveData = (DriveProperties)_activeDrive.DriveProperties;
                // Each lookup returns a parameter key string for the active drive. A null or empty
                // result skips the matching block below.
                var paramSpeedValue = _driveAdapterContainer.FindItem(activeDriveData, null, "7.2.24");
                var paramTorqueValue = _driveAdapterContainer.FindItem(activeDriveData, null, "2.5.24");
                var paramTorqueStepEnable = _driveAdapterContainer.FindItem(activeDriveData, null, "7.2.21.1");

                // The reference option takes its limits from the drive. It falls back to an empty
                // unit when ReferenceUnit is null.
                if (_activeDrive.IsReferenceEnabled)
                {
                    var StepConfigItem = new StepSelectionItemProperties()
                    {
                        displayName = referenceText,
                        type = DriveStepCommandType.Reference,
                        max = _activeDrive.ReferenceMaxValue,
                        min = _activeDrive.ReferenceMinValue,
                    };
                    StepConfigItem.unit = _activeDrive.ReferenceUnit ?? "";

                    StepConfiguration.StepOptionsPropList.Add(StepConfigItem);
                }

                if (!String.IsNullOrEmpty(paramSpeedValue))
                {
                    // The key is stored even if parsing below fails.
                    StepConfiguration.SpeedErrorStepPar = paramSpeedValue;

                    // A parse or conversion failure drops only the speed option. Filling then
                    // continues with torque.
                    try
                    {
                        // The key is split on dots, and its second and third parts are read as
                        // group and index. For example "x.3.7" gives group 3 and index 7. A key
                        // with fewer than three parts adds no speed option.
                        string[] speedValueStrList = paramSpeedValue.Split(new char[] { '.' });
                        if (speedValueStrList.Length >= 3)
                        {
                            var speedGroup = int.Parse(speedValueStrList[1]);
                            var speedIndex = int.Parse(speedValueStrList[2]);

                            var stepCmdProps = new StepSelectionItemProperties()
                            {
                                displayName = speedText,
                                type = DriveStepCommandType.Speed
                            };

                            // The option is added only when the parameter exists. Its unit and
                            // limits come from that parameter, with Min and Max converted to
                            // double.
                            var speedParameter = GetParameterModelData(speedGroup, speedIndex);
                            if (speedParameter != null)
                            {
                                var unitTxt = speedParameter.Unit;

                                var paramSpeedMin = speedParameter.Min;
                                var paramSpeedMax = speedParameter.Max;

                                stepCmdProps.unit = unitTxt;
                                stepCmdProps.min = Convert.ToDouble(paramSpeedMin);
                                stepCmdProps.max = Convert.ToDouble(paramSpeedMax);

                                StepConfiguration.StepOptionsPropList.Add(stepCmdProps);
                            }
                        }
                    }
                    catch { /* Ignore speed */ }
                }

                if (!String.IsNullOrEmpty(paramTorqueValue))
                {
                    StepConfiguration.TorqueStepPar = paramTorqueValue;

                    // Uses the same key parsing as the speed block. A failure drops only the
                    // torque option, while TorqueStepPar stays set.
                    try
                    {
                        string[] torqueValueStrList = paramTorqueValue.Split(new char[] { '.' });
                        if (torqueValueStrList.Length >= 3)
                        {
                            var torqueGroup = int.Parse(torqueValueStrList[1]);
                            var torqueIndex = int.Parse(torqueValueStrList[2]);

                            var torqueCmdProps = new StepSelectionItemProperties()
                            {
                                displayName = torqueText,
                                type = DriveStepCommandType.Torque
                            };

                            var torqueParameter = GetParameterModelData(torqueGroup, torqueIndex);
                            if (torqueParameter != null)
                            {
                                var unitTxt = torqueParameter.Unit;

                                var paramTorqueMin = torqueParameter.Min;
                                var paramTorqueMax = torqueParameter.Max;

                                torqueCmdProps.unit = unitTxt;
                                torqueCmdProps.min = Convert.ToDouble(paramTorqueMin);
                                torqueCmdProps.max = Convert.ToDouble(paramTorqueMax);

                                StepConfiguration.StepOptionsPropList.Add(torqueCmdProps);
                            }
                        }
                    }
                    catch { /* Ignore torque */ }
                }

                if (!String.IsNullOrEmpty(paramTorqueStepEnable))
                {
                    StepConfiguration.TorqueStepEnablePar = paramTorqueStepEnable;

                    // Group and index come from the same dot split. The parameter's current value
                    // is converted to bool for TorqueStepEnable.
                    var paramTorqueStepEnableStrList = paramTorqueStepEnable.Split(new char[] { '.' });
                    if (paramTorqueStepEnableStrList.Length >= 3)
                    {
                        var stepParameter = GetParameterModelData(int.Parse(paramTorqueStepEnableStrList[1]), int.Parse(paramTorqueStepEnableStrList[2]));
                        if (stepParameter != null)
                        {
                            StepConfiguration.TorqueStepEnable = Convert.ToBoolean(stepParameter.ValueAsObject);
                        }
                    }
                }
                else
                {
                    // Without the key, TorqueStepEnable is cleared to null, and the dialog later
                    // receives that null.
                    StepConfiguration.TorqueStepEnable = null;
                }

                // A step type chosen earlier is kept even if it is no longer in the list; only
                // Unknown is replaced. With reference enabled, the new default is Reference,
                // because that option is added first.
                if (StepConfiguration.SelectedStep == DriveStepCommandType.Unknown)
                {
                    if (StepConfiguration.StepOptionsPropList.Count > 0)
                    {
                        StepConfiguration.SelectedStep = StepConfiguration.StepOptionsPropList[0].type;
                    }
                    else
                    {
                        StepConfiguration.SelectedStep = DriveStepCommandType.Unknown;
                    }
                }
            }
        }

        private void UpdateActiveReference()
        {
            if (_activeDrive == null)
            {
                // Clears the label when no drive is active, so the previous drive's reference does
                // not stay on screen.
                View.tbxActiveReference.Content = "";
            }
            else
            {
                View.tbxActiveReference.Content = _activeDrive.ActiveReference;
            }
        }

        /// <summary>
        /// Each of these Raise methods asks one command to re-query CanExecute, so bound controls
        /// refresh their enabled state.
        /// </summary>
        private void RaiseStartCommandCanExecuteChanged()
        {
            StartCommand.RaiseCanExecuteChanged();
        }

        private void RaiseStopCommandCanExecuteChanged()
        {
            StopCommand.RaiseCanExecuteChanged();
        }

        private void RaiseSetLocalCommandCanExecuteChanged()
        {
            SetLocalCommand.RaiseCanExecuteChanged();
        }

        private void RaiseResetFaultCommandCanExecuteChanged()
        {
            ResetFaultCommand.RaiseCanExecuteChanged();
        }

        private void RaiseSetReferenceCommandCanExecuteChanged()
        {
            SetReferenceCommand.RaiseCanExecuteChanged();
        }

        private void RaiseCoastStopCommandCanExecuteChanged()
        {
            CoastStopCommand.RaiseCanExecuteChanged();
        }

        private void RaiseStepCommandCanExecuteChanged()
        {
            StepCommand.RaiseCanExecuteChanged();
        }

        private void RaiseStepConfigCommandCanExecuteChanged()
        {
            StepConfigCommand.RaiseCanExecuteChanged();
        }
    }
}
