/*
 * Sets up a serial-device firmware loader view: loads its XAML, keeps the injected event
 * aggregator, and initializes a localization resource with that aggregator when one is found.
 */
namespace FirmwareManager.FirmwareLoader
{
    using Microsoft.Practices.Prism.PubSubEvents;

    using Core.Lib.Localization;
    using Core.Lib.Interface;
    using Core.UserControls;

    public partial class SerialDeviceFirmwareLoaderView : ViewControl, IViewWithClosing
    {
        private readonly IEventAggregator eventAggregator;
        private readonly LocalizationProvider localizationProvider;

        public SerialDeviceFirmwareLoaderView(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            // TryFindResource gives null when no "localize" resource exists; the cast keeps the
            // null, and the check below skips setup.
            localizationProvider = (LocalizationProvider) TryFindResource("localize");
            if (localizationProvider != null)
            {
                localizationProvider.Initialize(eventAggregator, this);
            }
        }
    }
}
