/*
 * WPF user control that implements the IView contract around the assistant view model. Gaining
 * focus starts parameter polling, and losing focus applies changes and then stops polling.
 * Activity changes are raised as an event on the UI thread. The disposal delegate stops polling
 * before calling OnDispose.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using DCTx80_Assistant.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.BaseClass;

namespace DCTx80_Assistant.View
{
    public partial class AssistantView : UserControl, IView
    {
        private bool _hasFocus;
        private bool _isActive;
        /// <summary>
        /// Backing delegate for ActivityChanged, kept in a field so that IsActive can raise it
        /// directly.
        /// </summary>
        private EventHandler<ContentActiveEventArgs> _activityChanged;
        private string _moduleName;
        private Func<object> _reconnect;

        public AssistantView()
        {
            InitializeComponent();
        }

        public event EventHandler<ContentActiveEventArgs> ActivityChanged
        {
            add { _activityChanged += value; }
            remove { _activityChanged -= value; }
        }

        /// <summary>
        /// Each get returns a new delegate and the setter discards assignments. The delegate stops
        /// any running polling, then calls OnDispose and returns null. It does nothing when
        /// DataContext is not the assistant view model.
        /// </summary>
        public Func<object> Dispose
        {
            get
            {
                return () =>
                {
                    if (DataContext is DCTx80_AssistantViewModel viewModel)
                    {
                        if (viewModel.IsPolling)
                        {
                            viewModel.StopPollingParameters();
                        }
                        viewModel.OnDispose();
                    }
                    return null;
                };
            }
            set { }
        }

        public bool HasFocus
        {
            get => _hasFocus;
            set
            {
                _hasFocus = value;

                if (DataContext is DCTx80_AssistantViewModel viewModel)
                {
                    if (_hasFocus)
                    {
                        // Polling starts only once parameters are loaded and only if it is not
                        // already running.
                        if (!viewModel.IsPolling && viewModel.AreParametersLoaded)
                        {
                            viewModel.StartPollingParameters();
                        }
                    }
                    else
                    {
                        // Changes are applied on every focus loss, before polling stops, even when
                        // parameters are not loaded.
                        viewModel.ApplyChanges();

                        if (viewModel.IsPolling && viewModel.AreParametersLoaded)
                        {
                            viewModel.StopPollingParameters();
                        }
                    }
                }
                else
                {
                    // Without the expected view model, nothing starts or stops and only an error
                    // is logged.
                    Logger.Instance.Error(ModuleName + "[END]");
                }
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    // Repeating the same value raises nothing. Invoke blocks until the handlers
                    // finish, and the field changes only afterwards, so handlers still read the
                    // old value.
                    if (!Dispatcher.CheckAccess())
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                           if(_isActive != value)
                            _activityChanged?.Invoke(this, new ContentActiveEventArgs { IsActive = value });
                        }));
                    else
                        _activityChanged?.Invoke(this, new ContentActiveEventArgs { IsActive = value });

                    _isActive = value;
                }
            }
        }

        public string ModuleName
        {
            get => _moduleName;
            set => _moduleName = value;
        }

        public Func<object> ReconnectDataSource
        {
            get => _reconnect;
            set => _reconnect = value;
        }

        /// <summary>
        /// Setting DataContext through IView changes what HasFocus and Dispose act on.
        /// </summary>
        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }

        public UserControl ToUserControl()
        {
            return this;
        }
    }
}
