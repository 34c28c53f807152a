/*
 * Shows a modal dialog for configuring a step command. The caller passes a list of step types,
 * each with a unit and a min/max range, plus the initially selected display name, the step value,
 * the duration and its unit, and an optional torque-step flag. The constructor first localizes the
 * labels. If the list is empty it hides every input and shows a "not possible" message; otherwise
 * it fills the type combo in list order and applies the selection. Each selection change reloads
 * the unit label, tooltip and value range by matching display names against combo items, so combo
 * index and list index must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Describes one selectable step type: displayName is the combo text, unit is shown next to the
    /// value box, and min and max become that box's allowed range.
    /// </summary>
    public class StepSelectionItemProperties
    {
        public DriveStepCommandType type;
        public string unit;
        public double min, max;
        public string displayName;
    }

    public partial class StepConfigurationDialog : ModalDialogControl
    {
        private string _minMaxTooltipTemplate;
        private string _maximumText;
        /// <summary>
        /// Kept parallel to the combo: combo item i is the displayName of entry i here, and
        /// UpdateTypeSelection relies on that index match.
        /// </summary>
        private List<StepSelectionItemProperties> _stepSelectionItemProperties;

        #region functions

        #region constructor / destructor / initialization

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public StepConfigurationDialog(List<StepSelectionItemProperties> selectionProps, string selected, double step, int duration, string durationUnit, bool? torqueStepEnable)
        {
            _minMaxTooltipTemplate = "";
            _maximumText = "";
            _stepSelectionItemProperties = new List<StepSelectionItemProperties>();
            InitializeComponent();
            InitControls();

            // For an empty list, all inputs are hidden and the constructor returns before the
            // selection is applied, so the properties list stays the empty one created above.
            if (selectionProps.Count <= 0)
            {
                stepTypeLabel.Visibility = Visibility.Collapsed;
                stepTypeCombo.Visibility = Visibility.Collapsed;
                stepValueLabel.Visibility = Visibility.Collapsed;
                stepValue.Visibility = Visibility.Collapsed;
                stepValueUnitLabel.Visibility = Visibility.Collapsed;
                stepDurationLabel.Visibility = Visibility.Collapsed;
                stepDuration.Visibility = Visibility.Collapsed;
                stepDurationUnitLabel.Visibility = Visibility.Collapsed;
                torqueStepEnableCheck.Visibility = Visibility.Collapsed;
                noStepPossible.Visibility = Visibility.Visible;
                return;
            }

            foreach (StepSelectionItemProperties props in selectionProps)
            {
                stepTypeCombo.Items.Add(props.displayName);
            }

            // Stored before the selection is applied so that the index lookup in
            // UpdateTypeSelection finds matching data.
            _stepSelectionItemProperties = selectionProps;
            stepTypeCombo.SelectedItem = selected;
            stepValue.Value = step;
            stepDuration.Value = duration;
            stepDurationUnitLabel.Content = durationUnit;
            UpdateTypeSelection(selected);
            // A null flag means no torque option exists, so the checkbox is hidden rather than
            // shown unchecked.
            if (torqueStepEnable == null)
            {
                torqueStepEnableCheck.Visibility = Visibility.Collapsed;
            }
            else
            {
                torqueStepEnableCheck.IsChecked = torqueStepEnable;
            }
        }

        private void InitControls()
        {
            stepTypeLabel.Content = InstanceContainer.Localization.GetTranslation("Nav_Commissioning_Step_Setup_Type");
            stepValueLabel.Content = InstanceContainer.Localization.GetTranslation("Nav_Commissioning_Step_Setup_Value");
            stepDurationLabel.Content = InstanceContainer.Localization.GetTranslation("Nav_Commissioning_Step_Setup_Time");
            torqueStepEnableCheck.Content = InstanceContainer.Localization.GetTranslation("Nav_Commissioning_Step_Setup_Enable");
            noStepPossible.Content = InstanceContainer.Localization.GetTranslation("Dialogs_Step_Config_Not_Possible");
            // The range template and maximum text are kept in fields because the value tooltip is
            // rebuilt on every type change.
            _minMaxTooltipTemplate = InstanceContainer.Localization.GetTranslation("Dialogs_Step_Config_Value_Range");
            _maximumText = InstanceContainer.Localization.GetTranslation("Dialogs_Step_Config_Max");
            DialogOkButtonText = InstanceContainer.Localization.GetTranslation("Dialogs_Buttons_Ok");
            DialogCancelButtonText = InstanceContainer.Localization.GetTranslation("Dialogs_Buttons_Cancel");
        }

        #endregion

        internal bool ShowDialog()
        {
            return CreateCustomWindow(null, true, true);
        }
        #endregion

        private void StepTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            string selection = (string) stepTypeCombo.SelectedItem;
            UpdateTypeSelection(selection);
        }

        /// <summary>
        /// Does a linear search by display name, and the first match wins if names repeat. With no
        /// match, the unit label keeps the "unit" placeholder while the old tooltip and range
        /// remain. For min 0 and max 100 the tooltip reads template, " - 0 - ", maximum text, " -
        /// 100".
        /// </summary>
        private void UpdateTypeSelection(string curTypeSelection)
        {
            try
            {
                stepValueUnitLabel.Content = "unit";
                for (int i = 0; i < stepTypeCombo.Items.Count; i++)
                {
                    string tooltip;
                    if (curTypeSelection == (string) stepTypeCombo.Items[i])
                    {
                        stepValueUnitLabel.Content = _stepSelectionItemProperties[i].unit;
                        tooltip = _minMaxTooltipTemplate + " - " + _stepSelectionItemProperties[i].min + " - " + _maximumText + " - " + _stepSelectionItemProperties[i].max;

                        stepValue.ToolTip = tooltip;
                        stepValue.Minimum = _stepSelectionItemProperties[i].min;
                        stepValue.Maximum = _stepSelectionItemProperties[i].max;
                        break;
                    }
                }
            }
            catch
            {
                // Any exception, such as an index past the end of the properties list, shows "???"
                // as the unit, and the tooltip and range may be left only partly updated.
                stepValueUnitLabel.Content = "???";
            }
        }
    }
}
