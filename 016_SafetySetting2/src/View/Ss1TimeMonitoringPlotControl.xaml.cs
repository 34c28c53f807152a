/*
 * WPF plot control that takes its localization provider from the "BodyText" resource and starts it
 * with an event aggregator the caller passes in. LocalizationHelper.InitializeSubscriptions runs
 * on the control before InitializeComponent builds its XAML content.
 */
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using SafetySetting2.View.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// SS1TimeMonitoringPlotControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Ss1TimeMonitoringPlotControl : UserControl, ILocalizationProviderContainer
    {
        public ILocalizationProvider Localization => this.TryFindResource(@"BodyText") as ILocalizationProvider;

        public Ss1TimeMonitoringPlotControl()
        {
            LocalizationHelper.InitializeSubscriptions(this);
            InitializeComponent();
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            // Read once because each property read repeats the resource lookup, so the null check
            // and the call use the same result.
            var localization = Localization;
            if (localization == null) return;
            localization.Initialize(eventAggregator, this);
        }
    }
}
