/*
 * Plot control that looks up a resource keyed LocalizationProvider and, when it is found,
 * initializes it with the given event aggregator and this control.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
    /// <summary>
    ///     Interaction logic for SsmMonitoringPlotControl.xaml
    /// </summary>
    public partial class SsmMonitoringPlotControl : ILocalizationProviderContainer
    {
        public SsmMonitoringPlotControl()
        {
            InitializeComponent();
        }

        public ILocalizationProvider Localization
        {
            // Evaluates to null both when no resource has this key and when the resource does not
            // implement ILocalizationProvider.
            get { return TryFindResource("LocalizationProvider") as ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            var localizationProvider = Localization;
            // Nothing is initialized when the lookup comes back null.
            localizationProvider?.Initialize(eventAggregator, this);
        }
    }
}
