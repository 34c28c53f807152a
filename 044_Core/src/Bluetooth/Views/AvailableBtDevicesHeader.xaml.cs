/*
 * Header view that fetches the localization provider kept as the ServiceLocator resource and
 * initializes it with the shared event aggregator and this control.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Core.Bluetooth.Views
{
    /// <summary>
    /// Interaction logic for AvailableBtDevicesHeader.xaml
    /// </summary>
    public partial class AvailableBtDevicesHeader : UserControl
    {
        private readonly ILocalizationProvider localize = null;

        public AvailableBtDevicesHeader()
        {
            InitializeComponent();
            // This lookup runs after InitializeComponent, so resources declared in this control's
            // XAML can be found.
            localize = this.TryFindResource("ServiceLocator") as ILocalizationProvider;
            localize.Initialize(FactoryInstanceContainer.EventAggregator, this);
        }
    }
}
