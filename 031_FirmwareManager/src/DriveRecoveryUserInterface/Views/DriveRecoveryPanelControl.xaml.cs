/*
 * Code-behind for a panel that exposes its "Localization" resource and lets a host initialize it
 * with an event aggregator.
 */
using System.Windows.Controls;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.DriveRecoveryUserInterface.Views
{
    /// <summary>
    /// Interaction logic for DriveRecoveryPanelControl.xaml
    /// </summary>
    public partial class DriveRecoveryPanelControl : ILocalizationProviderContainer
    {
        public DriveRecoveryPanelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolved on every access; null when the resource is missing or of another type.
        /// </summary>
        public ILocalizationProvider Localization => TryFindResource("Localization") as ILocalizationProvider;
        /// <summary>
        /// Does nothing when no provider resource is found.
        /// </summary>
        public void InitializeLocalizationProvider(IEventAggregator eventAggregator) => Localization?.Initialize(eventAggregator, this);
    }
}
