/*
 * Code-behind for a WPF user control that loads its XAML content and hands a Prism event
 * aggregator to a localization provider kept in its resources.
 */
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for ProfiSafeSlsPlotControl.xaml
    /// </summary>
    public partial class ProfiSafeSlsPlotControl : UserControl, Core.Lib.Interface.ILocalizationProviderContainer
    {
        public ProfiSafeSlsPlotControl()
        {
            InitializeComponent();
        }
        #region ILocalizationProviderContainer Members

        public Core.Lib.Interface.ILocalizationProvider Localization
        {
            // Null when no VisualHelpers resource is found or it is not a localization provider.
            get { return this.TryFindResource("VisualHelpers") as Core.Lib.Interface.ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator)
        {
            Core.Lib.Interface.ILocalizationProvider visualHelper = this.Localization;
            // Without a provider, initialization silently does nothing.
            if (visualHelper == null)
                return;
            visualHelper.Initialize(eventAggregator, this);
        }
        #endregion
    }
}
