/*
 * Builds the XAML-defined view, keeps the injected event aggregator, and passes that aggregator
 * and the view to a localization provider looked up in the view's resources, when one is found.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Core.UserControls;
using Core.Lib.Interface;
using Core.Lib.Localization;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for FirmwareLoaderView.xaml
    /// </summary>
    public partial class FirmwareLoaderView : ViewControl, IViewWithClosing
    {
        private IEventAggregator eventAggregator;

        private LocalizationProvider localizationProvider;

        public FirmwareLoaderView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();

            this.eventAggregator = eventAggregator;

            // Runs after InitializeComponent so XAML-declared resources are available;
            // TryFindResource yields null instead of throwing when no "loc" resource exists.
            this.localizationProvider = (LocalizationProvider)this.TryFindResource("loc");
            // Without a "loc" resource, the view is built but its provider is never initialized.
            if (this.localizationProvider != null)
            {
                this.localizationProvider.Initialize(eventAggregator, this);
            }
        }
    }
}
