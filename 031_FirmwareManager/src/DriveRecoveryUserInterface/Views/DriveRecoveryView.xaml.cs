using System;
using System.Windows.Controls;
using Core.Lib.Events;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.DriveRecoveryUserInterface.Views
{
    /// <summary>
    /// Interaction logic for DriveRecoveryView.xaml
    /// </summary>
    public partial class DriveRecoveryView : IViewWithClosing
    {
        private IEventAggregator _eventAggregator;

        private Core.Lib.Localization.LocalizationProvider _localization;

        public DriveRecoveryView(IEventAggregator eventAggregator)
        {
            // InitializeComponent must run first so that the "Localization" resource and the named
            // child controls exist before they are looked up below.
            InitializeComponent();
            _eventAggregator = eventAggregator;
            // TryFindResource returns null when no "Localization" resource is in scope, so the
            // following call is null-conditional instead of throwing.
            _localization = (Core.Lib.Localization.LocalizationProvider)TryFindResource("Localization");
            _localization?.Initialize(eventAggregator, this);
            // Each name must match an x:Name in the XAML. A child that is missing or does not
            // implement ILocalizationProviderContainer is skipped without error.
            InitializeLocalizationProvider("driveRecoveryPanelControl");
            InitializeLocalizationProvider("driveRecoveryInfoControl");
            InitializeLocalizationProvider("driveRecoveryProgressBarControl");
            InitializeLocalizationProvider("driveRecoveryFailed");
        }

        /// <summary>
        /// Gets or sets the function to determine , if the view can be closed. true or false. 
        /// </summary>
        public Func<bool> CanClose { get; set; }

        /// <summary>
        /// Event which is raised when the Activity on the Content has been changed.
        /// </summary>
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// Gets or sets the function to dispose view
        /// </summary>
        public Func<object> Dispose { get; set; }

        /// <summary>
        /// Specifies if the view has command focus.
        /// </summary>
        public bool HasFocus { get; set; }

        /// <summary>
        /// Specifies if the view is active or in the background.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Setting the same value again raises no ActivityChanged, so subscribers are only
                // told about real transitions.
                if (_isActive == value)
                {
                    return;
                }

                _isActive = value;
                OnActiveChanged(_isActive);
            }
        }

        /// <summary>
        /// Gets or sets the module name for the view.
        ///             This is used by the dialog service to properly reference views
        /// </summary>
        public string ModuleName {get; set; }

        /// <summary>
        /// Gets or sets the reconnect data source
        /// </summary>
        public Func<object> ReconnectDataSource { get; set; }

        /// <summary>
        /// Implements IView
        /// </summary>
        public UserControl ToUserControl()
        {
            return this;
        }

        private void InitializeLocalizationProvider(string elementName)
        {
            if (FindName(elementName) is ILocalizationProviderContainer localizationProviderContainer)
            {
                localizationProviderContainer.InitializeLocalizationProvider(_eventAggregator);
            }
        }

        private bool _isActive;

        private void OnActiveChanged(bool isActive)
        {
            // ActivityChanged is always raised on the UI thread. A setter called from another
            // thread blocks in Dispatcher.Invoke until handlers finish there.
            if (Dispatcher.CheckAccess())
            {
                // Copying the delegate to a local keeps an unsubscribe between the null check and
                // the call from causing a null invocation.
                var isActiveChangedEvent = ActivityChanged;
                if (isActiveChangedEvent == null)
                {
                    return;
                }

                isActiveChangedEvent(this, new ContentActiveEventArgs() { IsActive = isActive });
            }
            else
            {
                Dispatcher.Invoke(() => OnActiveChanged(isActive), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Explicit implementation maps the interface member onto the WPF DataContext, so both
        /// always hold the same object.
        /// </summary>
        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
