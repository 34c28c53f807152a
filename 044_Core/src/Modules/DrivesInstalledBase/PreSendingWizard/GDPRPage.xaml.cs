/*
 * Code-behind for a wizard page that implements ILocalizationProviderContainer so that the hosting
 * wizard window can hand it the shared event aggregator after the page is built.
 */
using System.Windows;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    /// <summary>
    /// Interaktionslogik für GDPRPage.xaml
    /// </summary>
    public partial class GdprPage : ActiproSoftware.Windows.Controls.Wizard.WizardPage, ILocalizationProviderContainer
    {
        public GdprPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looked up from resources on every access, so it returns null when no resource matches or
        /// the resource is not an ILocalizationProvider.
        /// </summary>
        public ILocalizationProvider Localization => TryFindResource(Resx.LocalizationProvider) as ILocalizationProvider;

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            var localization = Localization;
            // A missing provider is skipped silently instead of throwing.
            localization?.Initialize(eventAggregator, this);
        }
    }
}
