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
        /// Without a source, or while it reports IsRunning, the dialog is not opened and the step
        /// settings stay as they are.
        /// </summary>
        private void StepConfigCommandHandlerMethod(object commandParam)
        {
            if (tlvMtJYPIFe == null || tlvMtJYPIFe.IsRunning)
            {
                return;
            }

            // These two calls run before StepConfiguration is read below, so the dialog is filled
            // from the state they leave behind.
            fwWMtiLeOP4.PublishFormData("StepConfigurationDialog", null);
            UpdateStepConfigSettings();

            // This stays empty when no option matches CurrentStepCommandType, for example while it
            // is Unknown or after the option list was rebuilt without it.
            var configText = "";
            foreach (var item in StepConfiguration.StepOptionsPropList)
            {
                if (item.type == StepConfiguration.CurrentStepCommandType)
                {
                    configText = item.displayName;
                    break;
                }
            }
            var torqueValue = StepConfiguration.CurrentTorqueValue;
            var duration = StepConfiguration.CurrentStepDuration;
            var emptyText = StepConfiguration.EmptyStepText;
            var torqueStepEnable = StepConfiguration.TorqueStepEnable;
            var dialog = new StepConfigurationDialog(StepConfiguration.StepOptionsPropList, configText, torqueValue, duration, emptyText, torqueStepEnable);
            dialog.Title = loc.GetLocalizedString("Workspace_StepConfig");
            dialog.ShowSaveButton = false;

            // ShowDialog returns bool?, so a null result is handled like Cancel and goes to the
            // else branch.
            if (dialog.ShowDialog() is true)
            {
                int? localCurrentStepDuration = null;
                bool? localTorqueStepEnable = null;
                double? localCurrentTorqueValue = null;

                // The combo holds display names, not enum values; the name is mapped back to a
                // type by the loop below.
                var stepIndex = dialog.stepTypeCombo.SelectedItem as String;

                localCurrentTorqueValue = dialog.stepValue.Value;

                localCurrentStepDuration = dialog.stepDuration.Value;

                localTorqueStepEnable = dialog.torqueStepEnableCheck.IsChecked;

                // All control values are read into locals first so nothing is taken from the
                // dialog after it is closed.
                dialog.Close();

                // A missing selection, value or duration discards the whole edit and nothing is
                // applied. TorqueStepEnable is not checked, so a null checkbox state is stored as
                // null.
                if (String.IsNullOrEmpty(stepIndex) || !localCurrentTorqueValue.HasValue || !localCurrentStepDuration.HasValue)
                {
                    return;
                }

                // The first option whose display name matches wins. If none matches, the type
                // keeps its old value while the value and duration below are still applied.
                using (var itemEnumerator = StepConfiguration.StepOptionsPropList.GetEnumerator())
                {
                    while (itemEnumerator.MoveNext())
                    {
                        var optionItem = itemEnumerator.Current;
                        if (stepIndex == optionItem.displayName)
                        {
                            StepConfiguration.CurrentStepCommandType = optionItem.type;
                            break;
                        }
                    }
                }

                StepConfiguration.CurrentTorqueValue = localCurrentTorqueValue.Value;
                StepConfiguration.CurrentStepDuration = localCurrentStepDuration.Value;
                StepConfiguration.TorqueStepEnable = localTorqueStepEnable;
                ApplyStepConfigSettings();
            }
            else
            {
                dialog.Close();
            }
        }

        private void CoastStopCommandHandlerMethod(object commandParam)
        {
            NM3MtbediC2.CoastStop();
        }

        private void FillStepSelectionList()
        {
            if (tlvMtJYPIFe != null)
            {
                // The list is rebuilt from scratch on each call. Options are added in the order
                // Reference, Speed, Torque, and the first one present becomes the default type at
                // the end.
                StepConfiguration.StepOptionsPropList.Clear();

                var referenceText = loc.GetLocalizedString("Workspace_Step_Reference");
                var speedText = loc.GetLocalizedString("Workspace_Step_Speed");
                var torqueText = loc.GetLocalizedString("Workspace_Step_Torque");
                StepConfiguration.EmptyStepText = loc.GetLocalizedString("Workspace_Step_Empty");

                // All three lookups run up front; an empty result simply leaves that option out.
                var activeDriveData = (DriveProperties)tlvMtJYPIFe.ActiveDriveData;
                var paramSpeedValue = QkHMt9P9imN.FindItem(activeDriveData, null, "7.2.24");
                var paramTorqueValue = QkHMt9P9imN.FindItem(activeDriveData, null, "2.5.24");
                var paramTorqueStepEnable = QkHMt9P9imN.FindItem(activeDriveData, null, "7.2.21.1");

                if (tlvMtJYPIFe.HasReference)
                {
                    var StepConfigItem = new StepSelectionItemProperties()
                    {
                        displayName = referenceText,
                        type = DriveStepCommandType.Reference,
                        max = tlvMtJYPIFe.ReferenceMaximum,
                        min = tlvMtJYPIFe.ReferenceMinimum,
                    };
                    StepConfigItem.unit = tlvMtJYPIFe.ReferenceUnit ?? "";

                    StepConfiguration.StepOptionsPropList.Add(StepConfigItem);
                }

                if (!String.IsNullOrEmpty(paramSpeedValue))
                {
                    // The parameter id is stored even if the option is later dropped because
                    // parsing or the lookup fails.
                    StepConfiguration.SpeedParameter = paramSpeedValue;

                    try
                    {
                        // Fields 1 and 2 of the dotted id are the group and index, so "a.12.3"
                        // gives group 12 and index 3. Ids with fewer than three fields are
                        // skipped.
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

                            var speedParameter = bZFMtEBuIM4.GetParameterModelData((tlvMtJYPIFe.ActiveDriveData as DriveProperties).MasterId.Value, (tlvMtJYPIFe.ActiveDriveData as DriveProperties).ParamFile.Value, speedGroup, speedIndex) as ParameterViewModel;
                            // Without parameter data there is no min, max or unit, so the option
                            // is not offered.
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
                    // As with speed, the id is kept even if no torque option is added.
                    StepConfiguration.TorqueParameter = paramTorqueValue;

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

                            var torqueParameter = bZFMtEBuIM4.GetParameterModelData((tlvMtJYPIFe.ActiveDriveData as DriveProperties).MasterId.Value, (tlvMtJYPIFe.ActiveDriveData as DriveProperties).ParamFile.Value, torqueGroup, torqueIndex) as ParameterViewModel;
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
                    StepConfiguration.TorqueStepEnableParameter = paramTorqueStepEnable;

                    var paramTorqueStepEnableStrList = paramTorqueStepEnable.Split(new char[] { '.' });
                    if (paramTorqueStepEnableStrList.Length >= 3)
                    {
                        var stepParameter = bZFMtEBuIM4.GetParameterModelData((tlvMtJYPIFe.ActiveDriveData as DriveProperties).MasterId.Value, (tlvMtJYPIFe.ActiveDriveData as DriveProperties).ParamFile.Value, int.Parse(paramTorqueStepEnableStrList[1]), int.Parse(paramTorqueStepEnableStrList[2])) as ParameterViewModel;
                        if (stepParameter != null)
                        {
                            // If the parameter data is not found, TorqueStepEnable keeps its
                            // previous value.
                            StepConfiguration.TorqueStepEnable = Convert.ToBoolean(stepParameter.CurrentValue);
                        }
                    }
                }
                else
                {
                    // Null means the drive has no torque step enable parameter, as opposed to
                    // false, which means it is turned off.
                    StepConfiguration.TorqueStepEnable = null;
                }

                // A type that is already set is kept even if it is no longer in the rebuilt list.
                // Only Unknown is replaced with a default.
                if (StepConfiguration.CurrentStepCommandType == DriveStepCommandType.Unknown)
                {
                    if (StepConfiguration.StepOptionsPropList.Count > 0)
                    {
                        StepConfiguration.CurrentStepCommandType = StepConfiguration.StepOptionsPropList[0].type;
                    }
                    else
                    {
                        StepConfiguration.CurrentStepCommandType = DriveStepCommandType.Unknown;
                    }
                }
            }
        }

        private void UpdateActiveReference()
        {
            // Without a source, the field is cleared instead of showing a value from an earlier
            // drive.
            if (tlvMtJYPIFe == null)
            {
                View.tbxActiveReference.Text = "";
            }
            else
            {
                View.tbxActiveReference.Text = tlvMtJYPIFe.ActiveReference;
            }
        }

        /// <summary>
        /// These helpers make WPF query CanExecute again so the toolbar buttons follow the current
        /// drive state.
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
