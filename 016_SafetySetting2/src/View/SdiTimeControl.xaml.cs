/*
 * Code-behind for a time-table control that, right after its XAML loads, initializes the
 * localization provider stored under its own resource key with a null event aggregator and itself
 * as target.
 */
using System.Windows.Controls;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for SdiTimeControl.xaml
    /// </summary>
    public partial class SdiTimeControl : UserControl
    {
        /// <summary>
        /// The cast throws on a resource of another type; a missing resource yields null.
        /// </summary>
        public LocalizationProvider Localization => (LocalizationProvider)TryFindResource("SdiTimeTableLocalization");

        public SdiTimeControl()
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
