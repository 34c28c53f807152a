/*
 * Base view that keeps an active flag and reports changes to it through ActivityChanged on the
 * dispatcher. The constructor that takes a view model subscribes to its ConnectionLost event, so
 * losing the connection deactivates the view and disposes that view model. ModuleName is not
 * stored here but read and written through the view model. The parameterless constructor only logs
 * an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;

using DCS880_Assistant.ViewModel;

using static Core.Lib.BaseClass.Logger;

namespace DCS880_Assistant.View
{
    public abstract class UserControlView : UserControl, IView
    {
        public UserControlView(AssistantViewModel assistant) : base()
        {
            // This sets the field, not the property, so no ActivityChanged event is raised during
            // construction.
            isActive = true;
            this.assistant = assistant;
            assistant.ConnectionLost += (s, e) =>{
                                            IsActive = false;
                                            this.assistant.DoDispose();
                                        };
        }

        public UserControlView() : base()
        {
            // If no logger instance exists, nothing is recorded.
            if (Instance != null)
            {
                Instance.Error(Name);
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // The old value is compared before it is overwritten, so setting false twice
                // raises only one event.
                var isSame = (isActive == value);
                isActive   =  value;
                if (!isSame)
                {
                    // BeginInvoke queues the event on the UI thread and returns without waiting.
                    // The handler is copied first so that a handler removed after the null check
                    // is not called as null.
                    Dispatcher.BeginInvoke(new Action(() =>
                                                      {
                                                          var h = ActivityChanged;
                                                          if (h != null)
                                                              h(this, new ContentActiveEventArgs{IsActive = value});
                                                      }));
                }
            }
        }

        /// <summary>
        /// This is a settable callback, not an IDisposable method, and nothing in this class calls
        /// it.
        /// </summary>
        public Func<object> Dispose { get; set; }

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// The explicit interface member passes through to the element's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        public bool   HasFocus             { get; set; }
        public string ModuleName           { get { return assistant.ModuleName; } set { assistant.ModuleName = value; } }
        public Func<object> ReconnectDataSource { get; set; }
        
        public UserControl ToUserControl() => this;

        protected AssistantViewModel assistant;
        protected bool               isActive;
    }
}
