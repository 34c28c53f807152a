/*
 * Code-behind for a WPF user control that loads its XAML content and exposes a localization
 * provider looked up from its resources for initialization with a Prism event aggregator.
 */
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SlsXTimePlotControl.xaml
    /// </summary>
    public partial class SlsXTimePlotControl : UserControl, Core.Lib.Interface.ILocalizationProviderContainer
    {
        public SlsXTimePlotControl()
        {
            InitializeComponent();
        }
        #region ILocalizationProviderContainer Members

        public Core.Lib.Interface.ILocalizationProvider Localization
        {
            // TryFindResource also searches ancestor and application resources; the as cast yields
            // null for a wrong type.
            get { return this.TryFindResource("VisualHelpers") as Core.Lib.Interface.ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator)
        {
            Core.Lib.Interface.ILocalizationProvider visualHelper = this.Localization;
            if (visualHelper == null)
                return;
            visualHelper.Initialize(eventAggregator, this);
        }
        #endregion
    }
}
