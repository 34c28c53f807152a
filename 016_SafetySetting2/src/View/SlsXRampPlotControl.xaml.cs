/*
 * WPF user control whose localization provider is its "BodyText" resource; a caller starts that
 * provider with an event aggregator, and nothing happens when the resource is missing.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// SlsXRampPlotControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SlsXRampPlotControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Resolved anew on each read, and null when the resource is absent or is not a provider.
        /// </summary>
        public ILocalizationProvider Localization => this.TryFindResource(@"BodyText") as ILocalizationProvider;

        public SlsXRampPlotControl()
        {
            Helpers.LocalizationHelper.InitializeSubscriptions(this);
            InitializeComponent();
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            if (Localization == null) return;
            Localization.Initialize(eventAggregator, this);
        }
    }
}
