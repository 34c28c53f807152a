/*
 * Code-behind for the name-plate data page: the constructor hands the page its view model, which
 * backs both the XAML bindings and the button handlers. UpdateLanguage fills headers and labels
 * with localized text by passing key segments through GetText to the shared localization service.
 * The two buttons forward straight to the view model's reset and help actions.
 */
using Core.Lib.Extensions;
using Core.Lib.Utils;
using DCS880_Assistant.ViewModel.Pages;
using System.Collections.Generic;

namespace DCS880_Assistant.View.Pages
{
    /// <summary>
    /// Interaktionslogik für _1_NamePlateData.xaml
    /// </summary>
    public partial class _1_NamePlateData : UserControlView
    {
        /// <summary>
        /// Kept so the click handlers can reach the same object that serves as DataContext.
        /// </summary>
        private DCS880_Assistant.ViewModel.Pages._1_NamePlateData viewModel;

        /// <summary>
        /// Writes to controls that InitializeComponent creates, so it only works after the
        /// constructor has run.
        /// </summary>
        public void UpdateLanguage()
        {
            DefaultSettingsLabel.Text = this.GetText("$Configuration.GotoDefaultSettingsPfad");
            DefaultSettingsBox.Header = this.GetText("$Global", "RestoreDefaultSettings");
            ProtectionsBox.Header = this.GetText("$Global", "Protections");
            MotorNameplateDataBox.Header = this.GetText("$Global", "MotorNamePlateData");
            SupplyDataBox.Header = this.GetText("$Global", "SupplyData");
            GeneralParametersBox.Header = this.GetText("$Global", "GeneralParameters");
            DefaultSettingsButton.Content = this.GetText("$Global.RestoreDefaultSettings");
        }

        private string GetText(params string[] path)
        {
            // Callers pass the page-relative key, either as one dotted string or as separate segments.
            var tmpPath = new List<string>();
            tmpPath.AddRange(path);

            return FactoryInstanceContainer.Localization.Translate(tmpPath.ToArray());
        }

        /// <summary>
        /// The base class receives viewModel.Assistant, so a null view model throws before any
        /// field is set.
        /// </summary>
        public _1_NamePlateData(DCS880_Assistant.ViewModel.Pages._1_NamePlateData viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            // The DataContext is set before InitializeComponent, so bindings created while loading
            // the XAML already find the view model.
            DataContext = viewModel;
            InitializeComponent();
        }

        private void DefaultSettingsButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The reset is delegated entirely to the view model; this page does no confirmation or
            // refresh of its own.
            viewModel.ResetConfiguration();
        }

        private void DefaultSettingsHelpButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.ShowResetHelp();
        }
    }
}
