using System.Windows.Controls;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for Ss1RampMonitoringPlotControl.xaml
    /// </summary>
    public partial class Ss1RampMonitoringPlotControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Ss1RampMonitoringPlotControl"/> class.
        /// </summary>
        public Ss1RampMonitoringPlotControl()
        {
            // This must come first so the provider resource exists when the host later passes the
            // event aggregator in.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the localization provider.
        /// </summary>
        public ILocalizationProvider Localization => this.TryFindResource(SseTimePlotControlResources.LocalizationProviderKey) as ILocalizationProvider;

        /// <summary>
        /// Initialization of localization provider.
        /// </summary>
        /// <param name="eventAggregator">Event aggregator to pass.</param>
        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            // This uses the same key as SseTimePlotControl. A missing resource makes this a silent
            // no-op rather than an exception.
            this.Localization?.Initialize(eventAggregator, this);
        }
    }
}
