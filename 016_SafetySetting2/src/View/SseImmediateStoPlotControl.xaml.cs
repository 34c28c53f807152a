/*
 * Code-behind for a plot control that finds its localization provider by resource key and
 * initializes it with a caller-supplied event aggregator.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SseImmediateStoPlotControl.xaml
    /// </summary>
    public partial class SseImmediateStoPlotControl : UserControl, Core.Lib.Interface.ILocalizationProviderContainer
    {
        public SseImmediateStoPlotControl()
        {
            InitializeComponent();
        }

        public Core.Lib.Interface.ILocalizationProvider Localization
        {
            // Searched again on each read; null if the key is missing or the resource is not an
            // ILocalizationProvider.
            get { return this.TryFindResource("LocalizationProvider") as Core.Lib.Interface.ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            Core.Lib.Interface.ILocalizationProvider localizationProvider = this.Localization;
            // Without a provider, initialization is silently skipped rather than failing.
            if (localizationProvider == null)
            {
                return;
            }

            localizationProvider.Initialize(eventAggregator, this);
        }
    }
}
