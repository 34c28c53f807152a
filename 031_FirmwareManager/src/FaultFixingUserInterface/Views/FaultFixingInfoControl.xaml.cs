/*
 * Code-behind for a WPF control that, once given an event aggregator, initialises the localization
 * provider found in its resources and passes the same aggregator to the child element named
 * notesBeforeFaultFixingStart if that child also accepts one. Nothing is localized until
 * InitializeLocalizationProvider is called from outside.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.Views;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    /// <summary>
    /// Логика взаимодействия для FaultFixingInfoControl.xaml
    /// </summary>
    public partial class FaultFixingInfoControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// Set only by InitializeLocalizationProvider and stays null until then.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// ctor
        /// </summary>
        public FaultFixingInfoControl()
        {
            InitializeComponent();
        }

        #region Localization Implementation

        public ILocalizationProvider Localization => (TryFindResource("Localization") as ILocalizationProvider);

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            if (Localization != null)
                Localization.Initialize(eventAggregator, this);

            // This must be stored before the child call below, which reads this field.
            _eventAggregator = eventAggregator;
            InitializeLocalizationControls("notesBeforeFaultFixingStart");
        }

        private void InitializeLocalizationControls(string name)
        {
            if (!(FindName(name) is ILocalizationProviderContainer control))
            {
                return;
            }

            control.InitializeLocalizationProvider(_eventAggregator);
        }

        #endregion Localization Implementation
    }
}
