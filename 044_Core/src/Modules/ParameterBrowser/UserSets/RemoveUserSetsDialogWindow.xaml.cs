/*
 * Builds a WPF dialog window and, if its resources hold a localization provider, initializes that
 * provider with the event aggregator and this window.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public partial class RemoveUserSetsDialogWindow : Window, IDisplayable
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Windows controls use many classes, this is acceptable.")]
        public RemoveUserSetsDialogWindow(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();

            // A missing resource or one of another type yields null, so initialization is then
            // skipped.
            ILocalizationProvider localizationProvider = this.TryFindResource("LocalizationProvider") as ILocalizationProvider;
            if (localizationProvider != null)
            {
                localizationProvider.Initialize(eventAggregator, this);
            }
        }
    }
}
