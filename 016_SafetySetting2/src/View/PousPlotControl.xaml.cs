using System.Windows.Controls;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for PousPlotControl.xaml
    /// </summary>
    public partial class PousPlotControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PousPlotControl"/> class.
        /// </summary>
        public PousPlotControl()
        {
            // This loads the XAML resources that the Localization lookup depends on.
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
            // The provider is found by the key shared with SseTimePlotControl. If it is absent,
            // initialization is skipped silently.
            this.Localization?.Initialize(eventAggregator, this);
        }
    }
}
