/*
 * Code-behind for the speed feedback commissioning page, wiring its controls to a
 * _6_SpeedFeedbackController. Analog tacho step buttons read the parameter's current value, shift
 * it by the controller's gain step and write it back. Starting autotuning binds the progress bar
 * to the controller's progress parameter, and the AutotuningFinished event later stops the bar and
 * records the outcome on CommissioningSteps. A set of handlers enables exactly one feedback group
 * or all of them, and UpdateLanguage refreshes every caption from the "Page6" translation section.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Core.Lib.BaseClass;
using Core.Lib.Utils;

using DCS880_Assistant.View.Components;
using DCS880_Assistant.ViewModel;
using DCS880_Assistant.ViewModel.Pages;

namespace DCS880_Assistant.View.Pages {

    /// <summary>
    /// Interaktionslogik für _6_SpeedFeedback.xaml
    /// </summary>
    public partial class _6_SpeedFeedback : UserControlView {

        /// <summary>
        /// Kept so the click handlers and the AutotuningFinished handler can reach the controller's
        /// parameters and actions after construction.
        /// </summary>
        private _6_SpeedFeedbackController viewModel;

        /// <summary>
        /// DataContext is assigned before InitializeComponent, so bindings declared in the XAML
        /// find the controller as soon as the elements are created.
        /// </summary>
        public _6_SpeedFeedback(_6_SpeedFeedbackController viewModel) : base(viewModel.Assistant) {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            viewModel.AutotuningFinished += viewModel_AutotuningFinished;
        }

        /// <summary>
        /// The auto and manual tabs reuse the same translation keys for their matching group
        /// headers, so both tabs always show identical captions; call this again after a language
        /// switch, because nothing here re-runs it.
        /// </summary>
        public void UpdateLanguage() {
            // Speed Feedback Page
            AutoTab.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AutoTab");
            GeneralParameters1.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "GeneralParameters");
            EmfSpeedFeedback.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "_3_EMF_SpeedFeedback");
            ActualValues.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "ActualValues");
            EncoderSpeedFeedback.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "EncoderSpeedFeedback");
            AnalogTachoSpeedFeedback.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AnalogTachoSpeedFeedback");
            Autotuning.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "Autotuning");

            // Speed Feedback Page - Manual Tacho Tab
            TachoManualTab.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "ManualTab");
            GeneralParameters2.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "GeneralParameters");
            EmfSpeedFeedback2.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "_3_EMF_SpeedFeedback");
            AnalogTachoSpeedFeedback2.Header = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AnalogTachoSpeedFeedback");
            TurnMotorInLocalModeNotice.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "TurnMotorInLocalModeNotice");
            AdjustAnalogTachoHeader.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AdjustAnalogTachoHeader");
            AdjustStepUpText.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AdjustStepUp");
            AdjustStepDownText.Text = Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate("Page6", "AdjustStepDown");
        }

        /// <summary>
        /// Subtracts GainAdjustDown from the AdjustAnalogTachoByStep parameter.
        /// </summary>
        private void AdjustStepDown_Click(object sender, RoutedEventArgs e) {
            double newAnalogTachoMax;
            // ValueAsObject holds the value as an object, so it is converted to double before the
            // arithmetic; for example 1500 with GainAdjustDown 10 writes back 1490.
            newAnalogTachoMax = Convert.ToDouble(viewModel.AdjustAnalogTachoByStep.ValueAsObject); //Wähle Analogtacho Par
            newAnalogTachoMax -= viewModel.GainAdjustDown;
            viewModel.AdjustAnalogTachoByStep.ValueAsObject = newAnalogTachoMax;
        }

        /// <summary>
        /// Adds GainAdjustUp to the AdjustAnalogTachoByStep parameter.
        /// </summary>
        private void AdjustStepUp_Click(object sender, RoutedEventArgs e) {
            double newAnalogTachoMax;

            // Mirrors the step-down handler: 1500 with GainAdjustUp 10 writes back 1510.
            newAnalogTachoMax = Convert.ToDouble(viewModel.AdjustAnalogTachoByStep.ValueAsObject);
            newAnalogTachoMax += viewModel.GainAdjustUp;
            viewModel.AdjustAnalogTachoByStep.ValueAsObject = newAnalogTachoMax;
        }

        /// <summary>
        /// Runs when the controller reports the end of autotuning; on failure the bar stops
        /// spinning but keeps its last value.
        /// </summary>
        private void viewModel_AutotuningFinished(object sender, BoolEventArgs e) {
            AutotuningProgressBar.IsIndeterminate = false;
            if (e.IsSuccess) {
                // Assigning Value locally replaces the OneWay progress binding, so the bar stays
                // at 100 until the next start binds it again.
                AutotuningProgressBar.Value = 100;
            }
            // The step is marked complete only on success, and a failure sets it back to not
            // complete.
            CommissioningSteps.StepCompleted = e.IsSuccess;
        }

        /// <summary>
        /// Disables the general group and the other two feedback groups, leaving only the encoder
        /// group editable; the two handlers below follow the same pattern for EMF and analog tacho.
        /// </summary>
        private void SpeedFeedbackController_GrayOutEmfAndAnalogTacho(object sender, EventArgs e) {
            GeneralParameters.IsEnabled = false;
            EmfSpeedFeedback.IsEnabled = false;
            AnalogTachoSpeedFeedback.IsEnabled = false;
            EncoderSpeedFeedback.IsEnabled = true;
        }

        private void SpeedFeedbackController_GrayOutEncoderAndAnalogTacho(object sender, EventArgs e) {
            GeneralParameters.IsEnabled = false;
            EncoderSpeedFeedback.IsEnabled = false;
            AnalogTachoSpeedFeedback.IsEnabled = false;
            EmfSpeedFeedback.IsEnabled = true;
        }

        private void SpeedFeedbackController_GrayOutEmfAndEncoder(object sender, EventArgs e) {
            GeneralParameters.IsEnabled = false;
            EmfSpeedFeedback.IsEnabled = false;
            EncoderSpeedFeedback.IsEnabled = false;
            AnalogTachoSpeedFeedback.IsEnabled = true;
        }

        /// <summary>
        /// Undoes any of the single-group handlers by enabling all four groups.
        /// </summary>
        private void SpeedFeedbackController_ReenableAllParameters(object sender, EventArgs e) {
            GeneralParameters.IsEnabled = true;
            EmfSpeedFeedback.IsEnabled = true;
            EncoderSpeedFeedback.IsEnabled = true;
            AnalogTachoSpeedFeedback.IsEnabled = true;
        }

        private void AutotuningHelpButton_Click(object sender, RoutedEventArgs e) {
            viewModel.ShowAutotuningHelp();
        }

        private void WarningHelpButton_Click(object sender, RoutedEventArgs e) {
            viewModel.ShowAutotuningWarningHelp();
        }

        /// <summary>
        /// Starts autotuning operation.
        /// </summary>
        private void StartAutotuningButton_Click(object sender, RoutedEventArgs e) {
            // The bar is only touched when StartAutotuning reports that the run started.
            if (viewModel.StartAutotuning()) {
                ParameterViewModel progressParameter = viewModel.AutotuningProgressParameter;
                // Without a progress parameter there is no value to follow, so the bar just spins
                // until AutotuningFinished stops it.
                if (progressParameter == null) {
                    AutotuningProgressBar.IsIndeterminate = true;
                    return;
                }

                // OneWay means the bar follows the parameter's ValueAsObject but never writes back
                // to it.
                Binding bindingProgress = new Binding("ValueAsObject") {
                    Source = progressParameter, Mode = BindingMode.OneWay
                };

                // SetBinding replaces any earlier binding on Value, so repeated starts do not
                // stack bindings.
                AutotuningProgressBar.SetBinding(ProgressBar.ValueProperty, bindingProgress);
            }
        }
    }
}
