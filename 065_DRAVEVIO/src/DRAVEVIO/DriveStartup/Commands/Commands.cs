/*
 * Gives commands a common base that keeps an id, a display name and a CanExecute flag, and raises
 * CanExecuteChanged and PropertyChanged when the flag or name actually changes. Subscription to
 * both events uses lock-free compare-and-swap loops, so handlers can be added or removed from
 * several threads. Subclasses supply Execute. ActionCommand does so by calling a stored delegate,
 * and ExecuteAsync runs Execute later on a task. LogUsage writes the command id and parameter
 * through the injected logger.
 */
using System;
using DRAVEVIO.DriveStartup.Utils;
using System.ComponentModel;
using System.Windows.Input;
using DRAVEVIO.DriveStartup.Commands;
using System.Windows.Forms;
using System.Threading.Tasks;
using Core.Lib.Extensions;
using System.Drawing.Imaging;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Runs the stored delegate, given to the constructor, on each Execute.
    /// </summary>
    public class ActionCommand : Command
    {
        #region Fields

        /// <summary>
        /// Invoked on every Execute call, whatever parameter is passed.
        /// </summary>
        private readonly Action _action;

        #endregion

        public ActionCommand(string commandId, Action action, IDSLoggerManager loggerManager)
            : base(commandId, loggerManager)
        {
            _action = action;
        }

        #region Methods

        /// <summary>
        /// The parameter is ignored, and neither CanExecute nor LogUsage is consulted here.
        /// </summary>
        public override void Execute(object parameter)
        {
           _action();
        }
        #endregion

    }
    public abstract class Command : ICommand, IAsyncCommand, INotifyPropertyChanged, IDisposable
    {
        #region Fields
        protected readonly IDSLoggerManager m_loggerManager;
        /// <summary>
        /// Starts false, so the constructor's assignment of true counts as a change and raises both
        /// events before any handler can be attached.
        /// </summary>
        private bool m_CanExecute;
        private string m_DisplayName;
        private EventHandler m_CanExecuteChanged;
        private PropertyChangedEventHandler m_PropertyChanged;
        private string m_CommandId;
        #endregion


        #region Constructor
        protected Command(string commandId,IDSLoggerManager loggerManager)
        {
            // Set through the private setter, so the id cannot change after construction.
            CommandId = commandId;
            CanExecute = true;
            m_loggerManager = loggerManager;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Delegates are immutable, so comparand + value builds a new delegate. It is
                // stored only if the field still holds comparand. If another thread changed the
                // field first, CompareExchange returns the newer value, and the loop retries with
                // it, so no concurrent add or remove is lost.
                EventHandler handler = this.m_CanExecuteChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this.m_CanExecuteChanged, comparand + value, comparand);
                }
                while (handler != comparand);
            }
            // Same compare-and-swap retry as add. Removing a handler that was never added leaves
            // the field unchanged.
            remove
            {
                EventHandler handler = this.m_CanExecuteChanged;
                EventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange(ref this.m_CanExecuteChanged, comparand - value, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap pattern as CanExecuteChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.m_PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = propertyChangedEventHandler;
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_PropertyChanged, comparand + value, comparand);
                }
                while (propertyChangedEventHandler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.m_PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = propertyChangedEventHandler;
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_PropertyChanged, comparand - value, comparand);
                }
                while (propertyChangedEventHandler != comparand);
            }
        }
        #endregion

        #region Properties

        public bool CanExecute
        {
            get { return m_CanExecute; }
            set
            {
                // Assigning the same value twice raises the events only once. CanExecuteChanged
                // fires before PropertyChanged.
                if (m_CanExecute != value)
                {
                    m_CanExecute = value;
                    OnCanExecuteChanged(EventArgs.Empty);
                    OnPropertyChanged("CanExecute");
                }
            }
        }

        public string CommandId
        {
            get { return m_CommandId; }
            private set { m_CommandId = value; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing.
                if (m_DisplayName != value)
                {
                    m_DisplayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        #endregion

        #region Methods

        public abstract void Execute(object parameter);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ExecuteAsync(object parameter)
        {
            // Returns at once. The task sleeps 2000 ms and then calls Execute on a pool thread, so
            // Execute runs at least two seconds later. An exception from Execute stays in the
            // discarded task, not with the caller.
            Task.Factory.StartNew(() => { 
                System.Threading.Thread.Sleep(2000);
                Execute(parameter);
            });
        }

        /// <summary>
        /// Empty in this class. Dispose() calls it with true, and subclasses override it to free
        /// their resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        protected void LogUsage(object parameter)
        {
            // CommandId fills {0} and the parameter fills {1}.
            m_loggerManager.LogImportantInfo("Command Called:{0} Parameter: {1}", CommandId, parameter);
        }

        protected void OnCanExecuteChanged(EventArgs e)
        {
            this.m_CanExecuteChanged.Raise(this, e);
        }

        protected void OnPropertyChanged(string name)
        {
            this.m_PropertyChanged.Raise(this, new PropertyChangedEventArgs(name));
        }
        #endregion

    }
}
