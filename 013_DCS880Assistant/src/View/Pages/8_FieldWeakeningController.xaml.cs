/*
 * Code-behind for a WPF page that shows localized captions and runs autotuning through its view
 * model. The constructor sets the data context, builds the visual tree, subscribes to the view
 * model's finish event and fills the captions. The button asks the view model to start autotuning.
 * If it starts, the progress bar either follows a progress parameter or shows indeterminate
 * progress. The finish handler records whether the commissioning step succeeded and resets the
 * bar.
 */
using DCS880_Assistant.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DCS880_Assistant.View.Pages
{
    public partial class _8_FieldWeakeningController : UserControlView
    {
        private ViewModel.Pages._8_FieldWeakeningController viewModel;

        public _8_FieldWeakeningController(ViewModel.Pages._8_FieldWeakeningController viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            // The data context is assigned before InitializeComponent, so the XAML bindings
            // already find the view model when they are created.
            DataContext = viewModel;
            InitializeComponent();
            viewModel.AutotuningFinished += ViewModel_AutotuningFinished;
            UpdateLanguage();
        }

        public void UpdateLanguage()
        {
            GeneralParameters.Header = Language("CommonStrings", "GeneralParameters");
            Autotuning.Header = Language("CommonStrings", "Autotuning");
            AutotuningButton.Content = Language("Autotuning", "Label");
            AutotuningLabel.Text = Language("Autotuning", "Tooltip");
            ChangedParameters.Header = Language("CommonStrings", "ChangedParameters");
        }

        private string Language(params string[] path)
        {
            // Each key is prefixed with this page's path. For example, Language("Autotuning",
            // "Label") translates Pages/_8_FieldWeakeningController/Strings/Autotuning/Label.
            List<string> list = new List<string>(new[] { "Pages", "_8_FieldWeakeningController", "Strings" });
            list.AddRange(path);

            return Core.Lib.Utils.FactoryInstanceContainer.Localization.Translate(list.ToArray());
        }

        private void AutotuningButton_Click(object sender, RoutedEventArgs e)
        {
            // When this returns false, autotuning did not start, so the progress bar is left
            // unchanged.
            if (!viewModel.StartAutotuning())
                return;

            Core.Lib.BaseClass.ParameterViewModel parameter = viewModel.AutotuningProgressParameter;
            if (parameter != null)
            {
                // A one-way binding to the parameter's Value drives the bar, and a new binding
                // replaces any earlier one each time autotuning starts.
                Binding binding = new Binding("Parameter.Value");
                binding.Source = parameter;
                binding.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(AutotuningProgressBar, RangeBase.ValueProperty, binding);
            }
            else
            {
                // With no progress parameter there is no value to show, so the bar only signals
                // activity.
                AutotuningProgressBar.IsIndeterminate = true;
            }
        }

        private void ViewModel_AutotuningFinished(object sender, BoolEventArgs e)
        {
            // The commissioning step is marked completed only when autotuning reports success.
            CommissioningSteps.StepCompleted = e.IsSuccess;
            if (e.IsSuccess)
                AutotuningProgressBar.Value = 100;
            AutotuningProgressBar.IsIndeterminate = false;
        }

        private void AutotuningHelpButton_Click(object sender, RoutedEventArgs e) => viewModel.ShowAutotuningHelp();

        private void WarningHelpButton_Click(object sender, RoutedEventArgs e) => viewModel.ShowAutotuningWarningHelp();
    }
}
