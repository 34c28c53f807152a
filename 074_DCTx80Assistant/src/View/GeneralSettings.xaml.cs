/*
 * A settings view whose constructor only loads its XAML. When BaseView calls UpdateLanguage, each
 * group box header, column header text and button label is re-read from the shared localization
 * service by a fixed key. The override is sealed, so subclasses cannot change which elements are
 * translated.
 */
#pragma warning disable CA1416 // Validate platform compatibility

namespace DCTx80_Assistant.View
{
    using Core.Lib.Localization;
    using Core.Lib.Utils;
    using System.Windows;

    /// <summary>
    /// Interaction logic for GeneralSettings.xaml
    /// </summary>
    public partial class GeneralSettings : BaseView
    {
        public GeneralSettings()
        {
            this.InitializeComponent();
        }

        #region PUBLIC METHODS
        public sealed override void UpdateLanguage()
        {
            // The localization service is fetched once and reused for every lookup below.
            var localization = FactoryInstanceContainer.Localization;

            // Group boxes take the text through Header, and TextBlocks through Text.
            this.GeneralParameterGroupBox.Header = localization.GetTranslation("UserControls.GeneralSettings.GeneralParameterGroupBox.Content");
            this.UnitHeaderRow.Text = localization.GetTranslation("UserControls.GeneralSettings.UnitHeaderRow.Content");
            this.MinHeaderRow.Text = localization.GetTranslation("UserControls.GeneralSettings.MinHeaderRow.Content");
            this.MaxHeaderRow.Text = localization.GetTranslation("UserControls.GeneralSettings.MaxHeaderRow.Content");

            this.SupplyConfigurationGroupBox.Header = localization.GetTranslation("UserControls.GeneralSettings.SupplyConfigurationGroupBox.Header");
            this.LoadConfigurationGroupBox.Header = localization.GetTranslation("UserControls.GeneralSettings.LoadConfigurationGroupBox.Header");
            // Buttons take the translated string through Content.
            this.ApplyButton.Content = localization.GetTranslation("UserControls.GeneralSettings.ApplyButton.Content");
            this.NextButton.Content = localization.GetTranslation("UserControls.GeneralSettings.NextButton.Content");
            this.CloseButton.Content = localization.GetTranslation("UserControls.GeneralSettings.CloseButton.Content");
        }
        #endregion PUBLIC METHODS
    }
}
