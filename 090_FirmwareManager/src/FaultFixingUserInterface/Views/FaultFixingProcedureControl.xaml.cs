#pragma warning disable CS8618, CS0108

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    using Core.Lib.Interface;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FaultFixingProcedureControl.xaml
    /// </summary>
    public partial class FaultFixingProcedureControl : UserControl, ILocalizationProviderContainer
    {
        public FaultFixingProcedureControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays null until InitializeLocalizationProvider runs; the private overload relies on it
        /// being set first.
        /// </summary>
        public IEventAggregator? EventAggregator { get; private set; }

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
            // Resolved on each access through this control's resources, then its ancestors and the
            // application; null when "loc" is missing or not an ILocalizationProvider.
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
            // Each read repeats the lookup; with no provider, only the named children below get
            // initialized.
            if (Localization != null)
            {
                Localization.Initialize(eventAggregator, this);
            }

            // Assigned before the child calls because the private overload passes this property on
            // with a null-forgiving operator.
            this.EventAggregator = eventAggregator;

            // Names must match x:Name entries in the XAML; FindName returns null for an unknown
            // name and the call is then skipped.
            this.InitializeLocalizationProvider("faultFixingProgress");
            this.InitializeLocalizationProvider("notesDuringOperation");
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
            (this.FindName(controlName) as ILocalizationProviderContainer)?.InitializeLocalizationProvider(this.EventAggregator!);
        }
    }
}
