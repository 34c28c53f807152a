/*
 * Code-behind for the digital input/output settings subdialog. It binds the view to its view model
 * and fills each group box header and each Status/Invert column heading with localized text. The
 * constructor stores the view model and sets it as DataContext, builds the XAML, then calls
 * UpdateLanguage. UpdateLanguage looks up every label through GetString, which puts the
 * subdialog's fixed key prefix before each relative path and asks the shared localization service
 * for the text.
 */
using DCS880_Assistant.ViewModel.Subdialogs;
using System.Collections.Generic;
using Core.Lib.Utils;
using System.Windows;

namespace DCS880_Assistant.View.Subdialogs
{
    /// <summary>
    /// Interaction logic for DigitalIOSettings.xaml
    /// </summary>
    public partial class DigitalIOSettings : UserControlView
    {
        private DCS880_Assistant.ViewModel.Subdialogs.DigitalIOSettings viewModel;

        #region Constructors

        /// <summary>
        /// The base constructor reads viewModel.Assistant before the body runs, so a null view
        /// model throws here.
        /// </summary>
        public DigitalIOSettings(DCS880_Assistant.ViewModel.Subdialogs.DigitalIOSettings viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            // This must follow InitializeComponent, because the named elements it writes to are
            // only created by that call.
            UpdateLanguage();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Language dependent update function.
        /// </summary>
        public void UpdateLanguage()
        {
            // These paths are relative to this subdialog. GetString turns { "Head", "Relay
            // Outputs" } into { "SubDialogs", "DigitalInOutSettings", "Head", "Relay Outputs" }.
            string[] GroupBoxHeaderCategoryPath = { "Head", "Digitalinput-Output figuration" };
            string[] GroupBoxFunctionPath = { "Head", "Digital Inputs" };
            string[] TextBlockDigitalInputHeadingPath = { "TextBlock", "Status" };
            string[] TextBlockDigitalInputInvertPath = { "TextBlock", "Invert" };
            string[] GroupBoxUsedAsInputPath = { "Head", "DI and DOs used as DIs" };
            // Every Status heading uses the same key pair, and so does every Invert heading, so
            // each section's column headings get identical text.
            string[] TextBlockUsedAsInputStatusHeadingPath = { "TextBlock", "Status" };
            string[] TextBlockUsedAsInputInvertHeadingPath = { "TextBlock", "Invert" };
            string[] GroupBoxUsedAsOutputPath = { "Head", "DI and DOs used as DOs" };
            string[] TextBlockUsedAsOutputInvertHeadingPath = { "TextBlock", "Invert" };
            string[] TextBlockUsedAsOutputStatusHeadingPath = { "TextBlock", "Status" };
            string[] GroupBoxRelayOutputPath = { "Head", "Relay Outputs" };
            string[] TextBlockRelayOutputInvertHeadingPath = { "TextBlock", "Invert" };
            string[] TextBlockRelayOutputStatusHeadingPath = { "TextBlock", "Status" };

            // GroupBoxes take the text through Header and TextBlocks through Text.
            DigitalInputOutputFunctions.Header = GetString(GroupBoxHeaderCategoryPath);
            DigitalInputStatusHeading.Text = GetString(TextBlockDigitalInputHeadingPath);
            DigitalInputInvertHeading.Text = GetString(TextBlockDigitalInputInvertPath);
            DigitalInputs.Header = GetString(GroupBoxFunctionPath);

            DigitalInputsOutputsUsedAsInputs.Header = GetString(GroupBoxUsedAsInputPath);
            DigitalInputOutputUsedAsInputStatusHeading.Text = GetString(TextBlockUsedAsInputStatusHeadingPath);
            DigitalInputOutputUsedAsInputInvertHeading.Text = GetString(TextBlockUsedAsInputInvertHeadingPath);

            DigitalInputsOutputsUsedAsOutputs.Header = GetString(GroupBoxUsedAsOutputPath);
            DigitalInputOutputUsedAsOutputInvertHeading.Text = GetString(TextBlockUsedAsOutputInvertHeadingPath);
            DigitalInputOutputUsedAsOutputStatusHeading.Text = GetString(TextBlockUsedAsOutputStatusHeadingPath);

            RelayOutputs.Header = GetString(GroupBoxRelayOutputPath);
            RelayOutputInvertHeading.Text = GetString(TextBlockRelayOutputInvertHeadingPath);
            RelayOutputStatusHeading.Text = GetString(TextBlockRelayOutputStatusHeadingPath);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Get the content for the given string path from the localization input.
        /// </summary>
        private string GetString(params string[] path)
        {
            // A new list is built on each call, so the prefix never builds up across lookups.
            List<string> nestedPath = new List<string>() { "SubDialogs", "DigitalInOutSettings" };
            nestedPath.AddRange(path);
            return FactoryInstanceContainer.Localization.Translate(nestedPath.ToArray());
        }

        #endregion
    }
}
