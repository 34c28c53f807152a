/*
 * Code-behind for the field current controller page: it sets localized texts, forwards help clicks
 * to the view model and starts autotuning. When the view model accepts a start, the progress bar
 * either binds one-way to the view model's progress parameter or spins indeterminately if there is
 * none. The view model's AutotuningFinished event then stops the spinning, fills the bar on
 * success and passes the result to the commissioning step.
 */
using System.Windows.Controls;
using System.Windows.Data;
using DCS880_Assistant.ViewModel.Pages;
using Core.Lib.Utils;
using System.Collections.Generic;
using System.Windows;
using DCS880_Assistant.View.Components;

namespace DCS880_Assistant.View.Pages
{
	public partial class _3_FieldCurrentController : UserControlView
	{
		DCS880_Assistant.ViewModel.Pages._3_FieldCurrentController viewModel;

		public void UpdateLanguage()
		{
			GeneralParameters.Header = GetLocalizedText("Parameter", "General");
			Autotuning.Header = GetLocalizedText("Parameter", "Autotuning");
			ChangedParameters.Header = GetLocalizedText("Parameter", "ChangedParameters");
			AutotuningLabel.Text = GetLocalizedText("Autotuning", "Message");
			AutotuningButton.Content = GetLocalizedText("Autotuning", "ControlTune");
		}

		public _3_FieldCurrentController(DCS880_Assistant.ViewModel.Pages._3_FieldCurrentController viewModel) : base(viewModel.Assistant)
		{
			// Built by the assistant with its page view model, as every page view is.
			this.viewModel = viewModel;
			InitializeComponent();
			DataContext = viewModel;
			// Subscribed in the constructor, before any button click can start autotuning, so the
			// finish event is not missed.
			viewModel.AutotuningFinished += OnAutotuningFinished;
			UpdateLanguage();
		}

		void OnAutotuningFinished(object c, DCS880_Assistant.ViewModel.BoolEventArgs e)
		{
			AutotuningProgressBar.IsIndeterminate = false;
			// On failure the bar keeps whatever value it last had.
			if (e.IsSuccess) { AutotuningProgressBar.Value = 100; }
			CommissioningSteps.StepCompleted = e.IsSuccess;
		}

		string GetLocalizedText(params string[] path)
		{
			// Three empty segments go ahead of the caller's keys, so ("Autotuning", "Message")
			// becomes a five-element path for Translate.
			var fullPath = new List<string>(new[] { "", "", "" });
			fullPath.AddRange(path);
			return FactoryInstanceContainer.Localization.Translate(fullPath.ToArray());
		}

        void AutotuningHelpButton_Click(object c, RoutedEventArgs e)
        {
			viewModel.ShowAutotuningHelp();
		}

        void WarningHelpButton_Click(object c, RoutedEventArgs e)
        {
			viewModel.ShowAutotuningWarningHelp();
		}

		void AutotuningButton_Click(object c, RoutedEventArgs e)
		{
			// A false return leaves the bar untouched.
			if (viewModel.StartAutotuning())
			{
				var currentAutotuningProgress = viewModel.AutotuningProgressParameter;
				if (currentAutotuningProgress != null)
				{
					var theBinding = new Binding(nameof(currentAutotuningProgress.Value))
					{
						Source = currentAutotuningProgress,
						Mode = BindingMode.OneWay
					};

					// Set on each accepted start, replacing any earlier binding, so the bar
					// follows the current run's parameter.
					AutotuningProgressBar.SetBinding(ProgressBar.ValueProperty, theBinding);
				}
				else
				{
					AutotuningProgressBar.IsIndeterminate = true;
				}
			}
		}
	}
}
