/*
 * Code-behind for a plot control that looks up its localization provider by resource key and
 * initializes it with an event aggregator supplied by the caller.
 */
using SafetySetting2.View.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SseRampPlotControl.xaml
    /// </summary>
    public partial class SseRampPlotControl : UserControl, Core.Lib.Interface.ILocalizationProviderContainer
    {
        public SseRampPlotControl()
        {
            InitializeComponent();
        }

        public Core.Lib.Interface.ILocalizationProvider Localization
        {
            // Looked up again on every read; null when the key is missing or the resource is not
            // an ILocalizationProvider.
            get { return this.TryFindResource("LocalizationProvider") as Core.Lib.Interface.ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            Core.Lib.Interface.ILocalizationProvider localizationProvider = this.Localization;
            // A missing provider makes initialization a silent no-op.
            if (localizationProvider == null)
            {
                return;
            }

            localizationProvider.Initialize(eventAggregator, this);
        }
    }
}
