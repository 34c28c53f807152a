/*
 * Code-behind for a tile control that looks up its localization provider in its resources and
 * initializes it with a given event aggregator and the control itself.
 */
using System.Windows.Controls;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SafetySettingTileView.xaml
    /// </summary>
    public partial class SafetySettingTileView : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Looked up again on each read; null when the resource is missing or is not an
        /// ILocalizationProvider.
        /// </summary>
        public ILocalizationProvider Localization => TryFindResource("SafetySettingConfigLocalizationProvider") as ILocalizationProvider;

        public SafetySettingTileView()
        {
            InitializeComponent();
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            ILocalizationProvider localization = Localization;
            if (localization == null)
            {
                return;
            }
            localization.Initialize(eventAggregator, this);
        }
    }
}
