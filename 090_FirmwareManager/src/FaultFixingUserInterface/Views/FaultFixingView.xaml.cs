/*
 * Hosts the fault-fixing screen and wires localization for itself and four named child controls
 * through the event aggregator passed to the constructor. Setting IsActive to a new value raises
 * ActivityChanged on the UI thread, and the remaining IViewWithClosing members are plain settable
 * properties.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.UserControls.Dialogs;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FaultFixingUserInterface.Views
{
    /// <summary>
    /// Interaction logic for FaultFixingView.xaml
    /// </summary>
    public partial class FaultFixingView : UserControl, IViewWithClosing
    {
        #region Private fields
        private IEventAggregator eventAggregator;
        private bool isActive;
        private LocalizationProvider localizationProvider;
        #endregion

        #region Constructors
        public FaultFixingView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();

            this.eventAggregator = eventAggregator;

            // TryFindResource returns null when "loc" is not found, and the null-conditional call
            // then skips initialization instead of throwing.
            this.localizationProvider = (LocalizationProvider)this.TryFindResource("loc");
            this.localizationProvider?.Initialize(eventAggregator, this);

            // Each child below is initialized only if FindName locates it and it implements
            // ILocalizationProviderContainer; otherwise it is silently skipped.
            this.InitializeLocalizationProvider("faultFixingInfo");

            this.InitializeLocalizationProvider("SettingFaultFixing");

            this.InitializeLocalizationProvider("faultFixingProcedure");

            this.InitializeLocalizationProvider("faultFixingFailed");
        }
        #endregion

        #region IViewWithClosing implementation
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        public Func<bool> CanClose { get; set; }

        public Func<object> Dispose { get; set; }

        public bool HasFocus { get; set; }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                // Assigning the current value again returns here, so ActivityChanged fires only on
                // a real change, e.g. false to true, not true to true.
                if (this.isActive == value) return;

                this.isActive = value;

                this.OnActivityChanged(this.isActive);
            }
        }

        public string ModuleName { get; set; }

        public Func<object> ReconnectDataSource { get; set; }

        public UserControl ToUserControl()
        {
            return this;
        }
        #endregion

        #region Private methods
        private void InitializeLocalizationProvider(string controlName)
        {
            (this.FindName(controlName) as ILocalizationProviderContainer)?.InitializeLocalizationProvider(this.eventAggregator);
        }

        private void OnActivityChanged(bool value)
        {
            // From a background thread the method re-runs itself through the synchronous
            // Dispatcher.Invoke, so handlers always run on the UI thread and the setter's caller
            // waits for them.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.OnActivityChanged(value), System.Windows.Threading.DispatcherPriority.Normal);
                return;
            }

            this.ActivityChanged?.Invoke(this, new ContentActiveEventArgs() { IsActive = value });
        }
        #endregion
    }
}
