using System;
using System.Collections.Generic;
using System.Windows;
using Core.Lib.Utils;

namespace DCS880_Assistant.View.Pages
{
    /// <summary>
    /// This view represents the overview page of the assistant.
    /// </summary>
    public partial class _0_Overview : UserControlView
    {
        private ViewModel.Pages._0_Overview viewModel;

        /// <summary>
        /// The view of the overview page model, as the module and the assistant build it.
        /// </summary>
        public _0_Overview(ViewModel.Pages._0_Overview viewModel) : base(viewModel.Assistant)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            viewModel.PageSelectionChanged += ViewModel_PageSelectionChanged;
            UpdateLanguage();
        }

        /// <summary>
        /// This method updates the user interface with the intent to update
        /// the language of texts. It is a partner method of the localization
        /// which is able to provide the awaited localized value of a key. The
        /// method should be triggered in case of a language change.
        /// </summary>
        public void UpdateLanguage()
        {
            // The localized text is used as a format string, so it must contain a {0} placeholder
            // for the version to appear; a stray brace in it makes string.Format throw.
            VersionNumberLabel.Text = string.Format(
                GetLocalization(
                    "0_Overview.VersionNumber"
                ),
                "2.8.2"
            );

            // Each text is reassigned on every call, so calling this again after a language change
            // replaces all visible texts.
            AssistantSelection.Header = GetLocalization(
                "0_Overview.AssistantSelection"
            );

            WelcomeText.Text = GetLocalization(
                "0_Overview.WelcomeText"
            );

            StartLabel.Text = GetLocalization(
                "0_Overview.StartLabel"
            );

            StartButton.Content = GetLocalization(
                "0_Overview.StartButton"
            );

            AssistantChoiceLabel.Text = GetLocalization(
                "0_Overview.AssistantChoiceLabel"
            );
        }

        /// <summary>
        /// Returns the localized text of the factory's localization. For
        /// easier accessibility and use, the given path is appended to the
        /// common path of the pages.
        /// </summary>
        /// <param name="path">
        /// Path of the localization entry below the common path of the pages.
        /// </param>
        /// <returns>Localized string of the path.</returns>
        private string GetLocalization(params string[] path)
        {
            // Every key is looked up below this fixed prefix, so "0_Overview.WelcomeText" becomes
            // UserInterface, Page, Common, 0_Overview.WelcomeText.
            List<string> pathList = new List<string>
            {
                "UserInterface", "Page", "Common"
            };
            // AddRange keeps the order of the given parts, and the localization indexer receives
            // them as one path.
            pathList.AddRange(path);
            return FactoryInstanceContainer.Localization.Translate(pathList.ToArray());
        }

        /// <summary>
        /// Event handler for the PageSelectionChanged event that updates the
        /// visual colors of commissioning steps.
        /// </summary>
        /// <param name="sender">Source object of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void ViewModel_PageSelectionChanged(
            object sender,
            EventArgs e
        ) {
            // Only the step colors are redrawn here; the step list itself is left unchanged.
            this.CommissioningSteps.UpdateStepColors();
        }

        /// <summary>
        /// Event handler for the click events of the Help button assigned to
        /// the specific pages of the assistant. It sets the content and
        /// triggers the help component to show.
        /// </summary>
        /// <param name="_">Source object of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void ShowHelp(object _, RoutedEventArgs e)
        {
            string result;
            int pageNumber;
            // The Tag is bound to the step item itself, so each item in Steps must be a boxed int
            // or the cast throws; adding one turns an item of 0 into the help entry "1".
            pageNumber = (int)((FrameworkElement)_).Tag + 1;
            result = pageNumber.ToString();
            // From here pageNumber holds the view model's current step, which is passed as the
            // first help argument, while the clicked step travels in result.
            pageNumber = this.viewModel.StepNumber;

            AssistantExtensions.ShowHelp(
                pageNumber.ToString(),
                result
            );
        }

        /// <summary>
        /// Event handler for the button to start the assistant.
        /// </summary>
        /// <param name="_">Source object of the event.</param>
        /// <param name="e">Arguments associated with the event.</param>
        private void StartButton_Click(object _, RoutedEventArgs e)
        {
            this.viewModel.Assistant
                .EnableAllCommissioningSteps();
            this.viewModel.Assistant.GotoPage(1);
        }
    }
}
