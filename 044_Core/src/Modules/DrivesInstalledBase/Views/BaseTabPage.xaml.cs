/*
 * Gives tab pages a way to connect a LocalizationProvider found in their resources to the event
 * aggregator, passing the page itself.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Controls;

namespace Core.Modules.DrivesInstalledBase.Views
{
    public class BaseTabPage : UserControl
    {
        public void Initialize(IEventAggregator eventAggregator)
        {
            LocalizationProvider localization = this.TryFindResource("LocalizationProvider") as LocalizationProvider;

            // If no such resource is in scope, Initialize does nothing.
            if (localization != null)
            {
                localization.Initialize(eventAggregator, this);
            }
        }
    }
}
