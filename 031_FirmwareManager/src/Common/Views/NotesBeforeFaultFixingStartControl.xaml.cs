/*
 * WPF user control code-behind that exposes a localization provider found in its resources, and
 * lets a caller initialize that provider with an event aggregator and this control.
 */
namespace FirmwareManager.Common.Views
{
    using System.Windows.Controls;
    using Core.Common;
    using Core.Lib.Interface;

    /// <summary>
    /// Interaction logic for NotesBeforeFaultFixingStartControl.xaml
    /// </summary>
    public partial class NotesBeforeFaultFixingStartControl : UserControl, ILocalizationProviderContainer
    {
        public NotesBeforeFaultFixingStartControl()
        {
            this.InitializeComponent();
        }

        public ILocalizationProvider Localization
        {
            // Searches the resource tree on every access and yields null when the key is not found
            // or the resource is not an ILocalizationProvider.
            get { return this.TryFindResource(ResourceNames.LocalizationProviderResource) as ILocalizationProvider; }
        }

        public void InitializeLocalizationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator)
        {
            if (this.Localization != null)
            {
                this.Localization.Initialize(eventAggregator, this);
            }
        }
    }
}
