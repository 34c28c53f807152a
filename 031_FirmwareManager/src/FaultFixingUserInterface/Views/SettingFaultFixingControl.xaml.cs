/*
 * Code-behind for a WPF control that loads its XAML and passes an event aggregator to its
 * localization resource; unlike the other two views, it forwards nothing to child elements.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Controls;

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    /// <summary>
    /// Логика взаимодействия для SettingFaultFixingControl.xaml
    /// </summary>
    public partial class SettingFaultFixingControl : UserControl, ILocalizationProviderContainer
    {
        /// <summary>
        /// ctor
        /// </summary>
        public SettingFaultFixingControl()
        {
            InitializeComponent();
        }

        #region Localization Implementation

        public ILocalizationProvider Localization => (TryFindResource("Localization") as ILocalizationProvider);

        public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
        {
            // If no ILocalizationProvider resource is found, nothing happens, and the aggregator
            // is not kept.
            if (Localization != null)
                Localization.Initialize(eventAggregator, this);
        }

        #endregion Localization Implementation
    }
}
