namespace FirmwareManager.FaultFixingUserInterface.Views
{
    using System.Windows.Controls;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.Localization;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for FaultFixingView.xaml
    /// </summary>
    public partial class FaultFixingView : UserControl, IViewWithClosing, IView
    {
        private IEventAggregator _eventAggregator;
        private bool _isActive;
        private LocalizationProvider _simpleStringHelper;
        private Func<bool> canCloseFunction;
        private Func<object> disposeFunction;
        private bool hasFocus;
        private string moduleName;
        private Func<object> reconnectDataSourceFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultFixingView" /> class.
        /// </summary>
        /// <param name="eventAggregator">Event Aggregator</param>
        public FaultFixingView(IEventAggregator eventAggregator)
        {
            // The named child controls exist only after this call, so it must come before the
            // SetProperty calls that look them up by name.
            this.InitializeComponent();

            this._eventAggregator = eventAggregator;
            // TryFindResource returns null rather than throwing when the key is absent, so the
            // view still builds without a localization resource; the cast fails only if the key
            // resolves to another type.
            this._simpleStringHelper = (LocalizationProvider)this.TryFindResource(LocalizationStrings.KeyContext);

            if (this._simpleStringHelper != null)
            {
                this._simpleStringHelper.Initialize(eventAggregator, this);
            }

            // These names must match the x:Name values in the XAML; a renamed or missing element,
            // or one that is not an ILocalizationProviderContainer, is skipped silently and keeps
            // no localization provider.
            this.SetProperty(nameof(this.faultFixingInfo));
            this.SetProperty(nameof(this.SettingFaultFixing));
            this.SetProperty(nameof(this.faultFixingProcedure));
            this.SetProperty(nameof(this.faultFixingFailed));
        }

        /// <summary>
        ///     Gets or sets activity
        /// </summary>
        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// Gets or sets CanClose
        /// </summary>
        public Func<bool> CanClose
        {
            get
            {
                // Null until a caller assigns it; this view only stores the delegate and never
                // invokes it.
                return this.canCloseFunction;
            }

            set
            {
                this.canCloseFunction = value;
            }
        }

        /// <summary>
        /// Gets Dispose
        /// </summary>
        public Func<object> Dispose
        {
            get
            {
                return this.disposeFunction;
            }

            set
            {
                this.disposeFunction = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [has focus].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has focus]; otherwise, <c>false</c>.
        /// </value>
        public bool HasFocus
        {
            get
            {
                return this.hasFocus;
            }

            set
            {
                this.hasFocus = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is active].
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get { return this._isActive; }

            set
            {
                // Setting the same value twice raises no ActivityChanged, so subscribers see only
                // real transitions between active and inactive.
                if (this._isActive == value)
                {
                    return;
                }

                this._isActive = value;

                this.OnActivityChanged(this._isActive);
            }
        }

        /// <summary>
        /// Gets or sets Module Name
        /// </summary>
        public string ModuleName
        {
            get
            {
                return this.moduleName;
            }

            set
            {
                this.moduleName = value;
            }
        }

        /// <summary>
        /// Gets or sets ReconnectDataSource
        /// </summary>
        public Func<object> ReconnectDataSource
        {
            get
            {
                return this.reconnectDataSourceFunction;
            }

            set
            {
                this.reconnectDataSourceFunction = value;
            }
        }

        /// <summary>
        /// Gets or sets the data context of the view.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            // Routes the IView member to the FrameworkElement DataContext, so callers through the
            // interface set the binding source that child controls inherit.
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Returns the view as a user control.
        /// </summary>
        /// <returns>This view.</returns>
        public UserControl ToUserControl()
        {
            return this;
        }

        /// <summary>
        /// Initializes the localization provider of the named element.
        /// </summary>
        /// <param name="propertyName">Name of the element.</param>
        private void SetProperty(string propertyName)
        {
            // FindName searches this view's namescope, so only elements declared in this view's
            // XAML can be found here.
            ILocalizationProviderContainer element = this.FindName(propertyName) as ILocalizationProviderContainer;
            if (element == null)
            {
                return;
            }

            element.InitializeLocalizationProvider(this._eventAggregator);
        }

        /// <summary>
        /// Changes the activity state.
        /// </summary>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        private void OnActivityChanged(bool isActive)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the handlers finish on the UI thread, so
                // subscribers may touch UI elements, and a set of IsActive from a worker returns
                // only after notification.
                Dispatcher.Invoke(new Action(() => this.OnActivityChanged(isActive)), DispatcherPriority.Normal);
                return;
            }

            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot leave a null delegate to be invoked.
            EventHandler<ContentActiveEventArgs> handler = this.ActivityChanged;
            if (handler == null)
            {
                return;
            }

            handler(sender: this, e: new ContentActiveEventArgs { IsActive = isActive });
        }
    }
}
