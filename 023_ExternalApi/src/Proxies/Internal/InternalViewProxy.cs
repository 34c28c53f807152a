/*
 * Adapts an ExternalApi view to the Core.Lib IView contract by forwarding each property to the
 * wrapped view. It also re-raises the wrapped view's activity event using Core.Lib event types.
 * The constructor subscribes to the wrapped view's ActivityChanged, and invoking the delegate read
 * from Dispose removes that subscription.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using ExternalApi.Interfaces;
using ExternalApi.Events;

namespace ExternalApi.Proxies.Internal
{
    internal class InternalViewProxy : Core.Lib.Interface.IView
    {
        /// <summary>
        /// May be null. Only the constructor, the Dispose delegate and ToUserControl check for
        /// that; every other accessor dereferences it directly.
        /// </summary>
        private IView _externalView;

        public event EventHandler<Core.Lib.Events.ContentActiveEventArgs> ActivityChanged;

        public InternalViewProxy(IView externalView)
        {
            _externalView = externalView;
            if (_externalView != null)
            {
                _externalView.ActivityChanged += OnActivityChanged;
            }
        }

        public object DataContext 
        { 
            get => _externalView.DataContext; 
            set => _externalView.DataContext = value; 
        }

        public Func<object> Dispose 
        { 
            // Each read of Dispose builds a new delegate; invoking it unsubscribes from the
            // wrapped view's activity event before invoking that view's own Dispose delegate and
            // returning its result.
            get => () => 
            {
                if (_externalView != null)
                {
                    // Removing a handler that is no longer attached does nothing, so invoking the
                    // delegate repeatedly does not fail at this step.
                    _externalView.ActivityChanged -= OnActivityChanged;
                }
                return _externalView?.Dispose?.Invoke();
            }; 
            // Replaces the wrapped view's delegate, so later invocations of the getter's delegate
            // call the new one.
            set => _externalView.Dispose = value; 
        }

        public bool HasFocus 
        { 
            get => _externalView.HasFocus; 
            set => _externalView.HasFocus = value; 
        }

        public double Height 
        { 
            get => _externalView.Height; 
            set => _externalView.Height = value; 
        }

        public bool IsActive 
        { 
            get => _externalView.IsActive; 
            set => _externalView.IsActive = value; 
        }

        public string ModuleName 
        { 
            get => (string)_externalView.ModuleName; 
            set => _externalView.ModuleName = value; 
        }

        public Func<object> ReconnectDataSource 
        { 
            get => _externalView.ReconnectDataSource; 
            set => _externalView.ReconnectDataSource = value; 
        }

        public double Width 
        { 
            get => _externalView.Width; 
            set => _externalView.Width = value; 
        }

        /// <summary>
        /// Returns null when the wrapped view is null or is not a UserControl, because the as cast
        /// does not throw.
        /// </summary>
        public UserControl ToUserControl()
        {
            return _externalView as UserControl;
        }

        private void OnActivityChanged(object sender, ExternalApi.Events.ContentActiveEventArgs e)
        {
            // The sender becomes the proxy rather than the wrapped view, and only IsActive is
            // copied into the new arguments.
            ActivityChanged?.Invoke(this, new Core.Lib.Events.ContentActiveEventArgs
            {
                IsActive = e.IsActive
            });
        }
    }
}
