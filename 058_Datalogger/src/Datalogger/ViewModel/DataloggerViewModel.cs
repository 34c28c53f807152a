/*
 * View model for the data logger screen that reacts to application-wide events and reports its
 * activity to the host. Login, logout and working mode changes all just ask
 * LoggerSelectionViewModel to refresh its logger list, and the event payloads are ignored.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Logger;
using Core.Lib.Misc;
using Core.Lib.MVVM;
using System;
using System.Windows;
using static Core.Lib.Logger.LogManager;

namespace Datalogger.ViewModel
{
    using Microsoft.Practices.Prism.PubSubEvents;

    public class DataloggerViewModel : ObservableObject, IContentView
    {
        public event EventHandler<Core.Lib.Events.ContentActiveEventArgs> ActivityChanged;

        /// <summary>
        /// Login and logout share one handler because both only need the logger list refreshed.
        /// </summary>
        public DataloggerViewModel(IEventAggregator eventAggr)
        {
            eventAggr.GetEvent<Core.Lib.Events.EventLogOn>().Subscribe(EventAggregator_LoginChanged);
            eventAggr.GetEvent<Core.Lib.Events.EventLogOff>().Subscribe(EventAggregator_LoginChanged);
            eventAggr.GetEvent<Core.Lib.Events.EventWorkingModeChanged>().Subscribe(EventAggregator_WorkingModeChanged);
        }

        #region Fields
        private bool _isActive;
        private int? _driveNode;

        private DriveSelectionData _selectedDrive;
        #endregion Fields

        #region ICaption
        private void EventAggregator_LoginChanged(UserGroup obj)
        {
            LoggerSelectionViewModel.TriggerLoggerListUpdate();
        }

        private void EventAggregator_WorkingModeChanged(WorkingMode obj)
        {
            LoggerSelectionViewModel.TriggerLoggerListUpdate();
        }
        #endregion ICaption

        #region Methods

        #endregion Methods

        #region IContentView
        public bool Activity
        {
            get
            {
                return _isActive;
            }

            // Unlike the view's IsActive, this setter raises ActivityChanged on every assignment,
            // even when the value is unchanged, and it does so on the caller's thread.
            set
            {
                _isActive = value;
                if (null != ActivityChanged)
                {
                    ActivityChanged(this, new Core.Lib.Events.ContentActiveEventArgs(_isActive));
                }
            }
        }
        #endregion IContentView
    }
}
