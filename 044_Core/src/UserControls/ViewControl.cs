/*
 * Wraps a WPF UserControl with an active flag and caller-supplied delegate hooks for closing,
 * disposing and reconnecting data. Changing IsActive raises ActivityChanged through
 * OnActiveChanged, which first moves to the control's dispatcher thread, and Clean drops all
 * subscribers.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace Core.UserControls
{
    //ViewControl is a user control built to be re-used.
    //Use it when you need a lightweight control
    public class ViewControl : UserControl
    {
        #region Members
        /// <summary>
        /// Set only by the logger constructor; the parameterless one leaves it null, which is why
        /// errors are logged through a null-conditional call.
        /// </summary>
        private readonly ICustomLogger _logger;

        private bool _isActive;

        private EventHandler<ContentActiveEventArgs>? _activityChanged;
        #endregion
            
        #region Constructor
        public ViewControl() 
        { 
        }
        public ViewControl(ICustomLogger logger)
        {
            _logger = logger;
        }
        #endregion

        #region Events
        public event EventHandler<ContentActiveEventArgs>? ActivityChanged
        {
            add { _activityChanged += value; }
            remove { _activityChanged -= value; }
        }
        #endregion

        #region Properties

        public Func<bool>? CanClose { get; set; }

        public Func<object?>? Dispose { get; set; }

        public virtual bool HasFocus { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Only a real change notifies: setting true twice raises ActivityChanged once.
                if (_isActive != value)
                {
                    _isActive = value;
                    OnActiveChanged(_isActive);
                }
            }
        }

        public string? ModuleName { get; set; }
        public Func<object?>? ReconnectDataSource { get; set; }
        #endregion

        #region Methods
        public void Clean()
        {
            // With the null assignment below, no subscriber remains, so later IsActive changes
            // notify nobody.
            ActivityChanged -= _activityChanged;
            _activityChanged = null;
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        private void OnActiveChanged(bool isActive)
        {
            try
            {
                // Off the UI thread the method re-enters itself synchronously through Invoke with
                // the same value, so handlers run on the dispatcher thread.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(() => OnActiveChanged(isActive), DispatcherPriority.Normal);
                    return;
                }

                // The local copy keeps a concurrent Clean from nulling the field between the check
                // and the call.
                var handler = _activityChanged;

                handler?.Invoke(this, new ContentActiveEventArgs { IsActive = isActive });
            }
            catch (System.Threading.ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                // Handler exceptions are logged rather than rethrown, so the IsActive setter still
                // completes.
                _logger?.Error(e.ToString());
            }
        }
        #endregion
    }
}
