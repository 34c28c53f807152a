using System.Windows.Controls;

namespace SafetySetting2.View
{
    using System.Windows;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Core.Lib.Interface;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for SseTimePlotControl.xaml
    /// </summary>
    public partial class SseTimePlotControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SseTimePlotControl"/> class.
        /// </summary>
        public SseTimePlotControl()
        {
            // This loads the XAML resources, including the localization provider. It must run
            // before Localization is read, or the lookup finds nothing.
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
            // The provider is looked up in this control's resources each time, so the call does
            // nothing if no resource sits under the key. Translations then stay unset without any
            // error.
            this.Localization?.Initialize(eventAggregator, this);
        }
    }
}
