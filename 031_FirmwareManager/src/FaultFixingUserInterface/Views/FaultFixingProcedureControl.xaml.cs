/*
 * Code-behind for a WPF control that hands an event aggregator to its own localization resource
 * and then, in order, to the children named faultFixingProgress and notesDuringOperation. It keeps
 * the aggregator in a public property, which the child step reads.
 */
using FirmwareManager.Common.Views;
using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    /// <summary>
    /// Логика взаимодействия для FaultFixingProcedureControl.xaml
    /// </summary>
    public partial class FaultFixingProcedureControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// EventAggregator
        /// </summary>
        public IEventAggregator EventAggregator { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        public FaultFixingProcedureControl()
        {
            InitializeComponent();
        }

        #region Localization Implementation

        /// <summary>
        /// Looked up through TryFindResource on each access; null when the resource is missing or
        /// is not an ILocalizationProvider.
        /// </summary>
        public ILocalizationProvider Localization => (TryFindResource("Localization") as ILocalizationProvider);

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            if (Localization != null)
                Localization.Initialize(eventAggregator, this);

            EventAggregator = eventAggregator;

            InitializeLocalizationControls("faultFixingProgress");
            InitializeLocalizationControls("notesDuringOperation");
        }

        private void InitializeLocalizationControls(string name)
        {
            // A missing name, or an element that does not implement the interface, is skipped
            // without error.
            if (!(FindName(name) is ILocalizationProviderContainer control))
            {
                return;
            }

            control.InitializeLocalizationProvider(EventAggregator);
        }

        #endregion Localization Implementation
    }
}
