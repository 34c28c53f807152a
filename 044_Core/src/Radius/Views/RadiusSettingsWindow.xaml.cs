/*
 * Builds the settings window and, when its resources hold a localization provider, initializes it
 * with the event aggregator and this window.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;

namespace Core.Radius.Views
{
	/// <summary>
	/// Interaction logic for RadiusSettingsWindow.xaml
	/// </summary>
	public partial class RadiusSettingsWindow : IDisplayable
	{
        public RadiusSettingsWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();

            // Runs after InitializeComponent so XAML resources are loaded; a missing key yields
            // null and skips localization.
            if (this.TryFindResource(Language.Global.LocalizationProvider) is ILocalizationProvider localizationProvider)
            {
                localizationProvider.Initialize(eventAggregator, this);
            }
        }
    }
}
