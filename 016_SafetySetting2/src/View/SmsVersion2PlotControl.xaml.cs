/*
 * Plot control that meets the localization container contract by resolving a resource keyed
 * LocalizationProvider and initializing it with an event aggregator and itself as the owner.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
    /// <summary>
    ///     Interaction logic for SmsVersion2PlotControl.xaml
    /// </summary>
    public partial class SmsVersion2PlotControl : ILocalizationProviderContainer
    {
        public SmsVersion2PlotControl()
        {
            InitializeComponent();
        }

        public ILocalizationProvider Localization
        {
            // TryFindResource returns null when no resource has this key, and as returns null when
            // the resource is of another type.
            get { return TryFindResource("LocalizationProvider") as ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            var localizationProvider = Localization;
            // The null-conditional call skips initialization when no provider resolves.
            localizationProvider?.Initialize(eventAggregator, this);
        }
    }
}
