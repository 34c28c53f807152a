/*
 * A WPF UserControl base that keeps an active flag and raises ActivityChanged on the UI thread
 * whenever that flag actually changes. Setting IsActive calls NotifyActivityChanged, which
 * re-enters itself through the Dispatcher when called off the UI thread. Handler exceptions go to
 * the optional logger. Hosts supply close, dispose and reconnect behaviour as delegates, and Clean
 * drops all subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.UserControls
{
    public class ViewControl : UserControl
    {
        readonly ICustomLogger _logger;

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// Starts false, so setting IsActive to false first raises no event.
        /// </summary>
        bool _isActive;

        public ViewControl()
        {
        }
        public ViewControl(ICustomLogger logger)
        {
            _logger = logger;
        }

        public Func<bool> CanClose { get; set; }
        public Func<object> Dispose { get; set; }
        public virtual bool HasFocus { get; set; }

        public bool IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isActive;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                NotifyActivityChanged(_isActive);
            }
        }

        public string ModuleName { get; set; }
        public Func<object> ReconnectDataSource { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean()
        {
            ActivityChanged = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl ToUserControl()
        {
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void NotifyActivityChanged(bool value)
        {
            try
            {
                if (!Dispatcher.CheckAccess())
                {
                    // Invoke blocks the calling thread until handlers have run on the UI thread.
                    Dispatcher.Invoke(() => { NotifyActivityChanged(value); }, DispatcherPriority.Normal);
                    return;
                }

                // The local copy keeps a concurrent Clean from nulling the event between the null
                // check and the call.
                var handler = ActivityChanged;
                handler?.Invoke(this, new ContentActiveEventArgs {IsActive = value});
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // The logger is null after the parameterless constructor, so errors are then
                // dropped.
                _logger?.Error(e.ToString());
            }
        }
    }
}
