/*
 * Code-behind for a ramp control that initializes its localization provider, found by resource
 * key, with itself as target right after the XAML loads.
 */
using System.Windows.Controls;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SdiRampControl.xaml
    /// </summary>
    public partial class SdiRampControl : UserControl
    {
        /// <summary>
        /// The direct cast throws if the resource has another type; a missing resource yields null.
        /// </summary>
        public LocalizationProvider Localization => (LocalizationProvider)TryFindResource("SafetySettingConfigLocalizationProvider");

        public SdiRampControl()
        {
            InitializeComponent();
            InitializeLocalizationProvider(null);
        }

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            LocalizationProvider localization = Localization;
            if (localization == null)
            {
                return;
            }
            localization.Initialize(eventAggregator, this);
        }
    }
}
