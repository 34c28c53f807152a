#pragma warning disable CS8618, CS0108

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SettingFaultFixingControl.xaml
    /// </summary>
    public partial class SettingFaultFixingControl : UserControl, ILocalizationProviderContainer
    {
        public SettingFaultFixingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// <para>
        /// Gets the localization provider used to display localized UI labels and contents.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para>
        /// The <see cref="ILocalizationProvider"/> instance or <c>null</c>.
        /// </para>
        /// </returns>
        public ILocalizationProvider? Localization
        {
            // Searched afresh on every access through this control, its ancestors and the
            // application resources; null if "loc" is absent or of another type.
            get { return this.TryFindResource("loc") as ILocalizationProvider; }
        }

        /// <summary>
        /// <para>
        /// Initializes the localization provider used in this control instance and triggers its connection to <see cref="IEventAggregator"/>.
        /// </para>
        /// </summary>
        /// <param name="eventAggregator">
        /// <para>
        /// The <see cref="IEventAggregator"/>.
        /// </para>
        /// </param>
        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            // Only this control's own provider is connected, because the checkbox is not an
            // ILocalizationProviderContainer; no aggregator is kept for children.
            if (Localization != null)
            {
                Localization.Initialize(eventAggregator, this);
            }
        }
    }
}
