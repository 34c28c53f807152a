/*
 * Code-behind for the pre-sending wizard window, which localizes itself and its pages and then
 * records how the wizard ended. The constructor initializes the window's own provider and then
 * passes the same event aggregator to each wizard item that implements
 * ILocalizationProviderContainer. Cancel and finish handlers set WizardResult.
 */
using System.Linq;
using System.Windows;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    /// <summary>
    /// Interaktionslogik für PreSendingWindow.xaml
    /// </summary>
    public partial class PreSendingWindow
    {
        public bool WizardResult { get; private set; }

        public PreSendingWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            var localization = TryFindResource(Resx.LocalizationProvider) as ILocalizationProvider;
            localization?.Initialize(eventAggregator, this);

            // Items that do not implement the interface get no localization setup.
            foreach (var localizationProviderContainer in wizard.Items.OfType<ILocalizationProviderContainer>())
                localizationProviderContainer.InitializeLocalizationProvider(eventAggregator);
            
            // Set only after the pages are initialized, so the wizard starts on index 0.
            this.wizard.SelectedIndex = 0;
        }

        // selects the first enabled page
        private void GDPRPage_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If no page is enabled, FirstOrDefault yields null and SelectedPage is set to null.
            wizard.SelectedPage = wizard.Items.OfType<ActiproSoftware.Windows.Controls.Wizard.WizardPage>().FirstOrDefault(x => x.IsEnabled);
        }

        private void Wizard_OnCancel(object sender, RoutedEventArgs e)
        {
            WizardResult = false;
            // UserCanceled is set only when the DataContext implements IPreSendingViewModel;
            // otherwise only WizardResult records the cancel.
            if ((DataContext as IPreSendingViewModel) != null)
                (DataContext as IPreSendingViewModel).UserCanceled = true;
        }

        private void Wizard_OnFinish(object sender, RoutedEventArgs e)
        {
            WizardResult = true;
        }
    }
}
