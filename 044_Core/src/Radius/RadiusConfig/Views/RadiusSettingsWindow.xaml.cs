/*
 * Code-behind for the RADIUS settings window: it builds the XAML content and wires a localization
 * provider to the event aggregator.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Radius.RadiusConfig.Views
{
    public partial class RadiusSettingsWindow : Window, IDisplayable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RadiusSettingsWindow(
            IEventAggregator eventAggregator)
            : base()
        {
            // Runs first so that the XAML resources exist when TryFindResource looks them up;
            // without a matching provider, localization is skipped.
            InitializeComponent();

            //Initialize Localization Provider
            if (this.TryFindResource(CoreConstants.LocalizationProviderStaticResourceName) is ILocalizationProvider localizationProvider)
            {
                localizationProvider.Initialize(eventAggregator, this);
            }
        }
    }
}
