/*
 * Code-behind for a WPF main view that exposes itself through the IMainView and IView interfaces.
 * The constructor loads the XAML, takes a localization provider from resources, and wires it,
 * tileView and gridView to the shared event aggregator, with gridView also getting the logger.
 * Setting IsActive through the interface raises ActivityChanged only on a real change, and always
 * on the UI thread.
 */
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;

using Microsoft.Practices.Prism.PubSubEvents;

using System;
using System.Windows;
using System.Windows.Controls;
using SafetySetting2.Resource;

namespace SafetySetting2.View
{
    /// <summary>
    /// MainView.xaml에 대한 상호 작용 논리
    /// View-ViewModel 변경시 수정해야하는 부분
    /// -Core.Lib.Interface.IMainView 상속확인
    /// -SetValue(필수)
    /// -InitializeComponent
    /// -ToUserControl(필수)
    /// -Partial Class
    /// </summary>
    partial class MainView : IMainView, IViewWithClosing
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localization;
        public MainView(IEventAggregator eventAggregator, ICustomLogger logger)
        {
            _eventAggregator = eventAggregator;
            InitializeComponent();
            // Runs after InitializeComponent so the view's resources are loaded; FindResource
            // throws if the key is found nowhere, and the cast throws if the resource has another
            // type.
            _localization = (ILocalizationProvider)FindResource(Constants.LocalizationProviderName);
            _localization.Initialize(_eventAggregator, this);
            tileView.InitializeLocalizationProvider(_eventAggregator);
            gridView.InitializeLocalizationProvider(_eventAggregator);
            gridView.InitializeLogger(logger);
        }

        #region Implementation IView

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;
        public Func<bool> CanClose { get; set; }
        /// <summary>
        /// Defaults to a delegate returning null, so callers can invoke it without a null check.
        /// </summary>
        Func<object> IView.Dispose { get; set; } = () => null;
        public virtual ListView Errors => ErrorList;
        bool IView.HasFocus { get; set; }

        bool _isActive;
        bool IView.IsActive
        {
            get => _isActive;
            set
            {
                // Setting the same value twice raises nothing; false then true then true raises
                // the event once.
                if (_isActive != value)
                {
                    _isActive = value;
                    OnActivityChanged(_isActive);
                }
            }
        }

        string IView.ModuleName { get; set; }
        Func<object> IView.ReconnectDataSource { get; set; }

        public UserControl ToUserControl() => this;



        #endregion

        private void OnActivityChanged(bool a)
        {
            // UI 변경
            if (ActivityChanged == null)
            {
                return;
            }

            // Off the UI thread, the method re-enters itself synchronously through the dispatcher
            // so handlers run on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(()=> OnActivityChanged(a), System.Windows.Threading.DispatcherPriority.Normal);
                return;
            }

            ActivityChanged(this, new ContentActiveEventArgs { IsActive = a });
        }

        void IMainView.SetValue(System.Windows.DependencyProperty dp, object value)
        {
            // Explicit interface members can't be called by name on this, so this resolves to
            // DependencyObject.SetValue rather than recursing.
            this.SetValue(dp, value);
        }

        object IView.DataContext { get => this.DataContext; set => this.DataContext = value; }
    }
}
