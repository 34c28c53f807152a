/*
 * Code-behind for a wizard page that, like the other pages, finds its localization provider in
 * resources and initializes it when the hosting window supplies the event aggregator.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.Wizard;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    /// <summary>
    /// Interaktionslogik für RegionSelectorPage.xaml
    /// </summary>
    public partial class RegionSelectorPage : WizardPage, ILocalizationProviderContainer
    {
        /// <summary>
        /// Re-resolved on each access; null when the resource is missing or of another type.
        /// </summary>
        public ILocalizationProvider Localization => TryFindResource(Resx.LocalizationProvider) as ILocalizationProvider;

        public RegionSelectorPage()
        {
            InitializeComponent();
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            var localization = Localization;
            // Initialize is skipped when no provider was found.
            localization?.Initialize(eventAggregator, this);
        }
    }
}
