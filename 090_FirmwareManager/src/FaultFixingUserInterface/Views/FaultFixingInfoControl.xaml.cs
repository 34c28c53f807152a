#pragma warning disable CS8618, CS0108

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FaultFixingInfoControl.xaml
    /// </summary>
    public partial class FaultFixingInfoControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Kept so the private overload can hand the same aggregator to named child controls; it
        /// stays unset until InitializeLocalizationProvider runs.
        /// </summary>
        private IEventAggregator aggregator;

        public FaultFixingInfoControl()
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
            // Looked up again on every access, searching this control's resources and then its
            // ancestors and the application; yields null when no "loc" resource exists or it is
            // not an ILocalizationProvider.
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
            // Without a "loc" resource this step is skipped, but the child below is still
            // initialized.
            if (Localization != null)
            {
                Localization.Initialize(eventAggregator, this);
            }

            // Must be assigned before the child call below, which reads this field.
            this.aggregator = eventAggregator;

            // The string must match the x:Name in the XAML; an unknown name or a child that is not
            // a container is skipped silently.
            this.InitializeLocalizationProvider("notesBeforeFaultFixingStart");
        }

        /// <summary>
        /// <para>
        /// Initializes the localization provider of a specified Control.
        /// </para>
        /// </summary>
        /// <param name="controlName">
        ///<para>
        /// The name of the child control.
        /// </para>
        /// </param>
        private void InitializeLocalizationProvider(string controlName)
        {
            (this.FindName(controlName) as ILocalizationProviderContainer)?.InitializeLocalizationProvider(this.aggregator);
        }
    }
}
