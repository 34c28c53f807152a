namespace DRAVEVIO.DS.DriveStartup.Core
{
    using DRAVEVIO.DriveStartup;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using System;
    using System.Collections.Concurrent;
    using System.Threading;

    using Core = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Resources.Core;

    /// <summary>
    /// Provides a thread safe manager to interrupt Long-Running-Tasks if available System 
    /// memory drops below a safety threshold.
    /// </summary>
    public class MemoryInterruptManager : IMemoryInterruptManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// Memory item dictionary. Holds all currently monitored items.
        /// </summary>
        private readonly ConcurrentDictionary<object, Action> memItemDict;

        /// <summary>
        /// A Lock to query the interrupting state.
        /// </summary>
        private readonly object memLock;

        /// <summary>
        /// Lock object for synchronization.
        /// </summary>
        private readonly object syncObject;

        /// <summary>
        /// A timer which queries the memory periodically.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// A member which holds a value to identify, if this instance is currently
        /// interrupting.
        /// Setting this property is thread safe.
        /// </summary>
        private volatile bool interrupting;

        /// <summary>
        /// A member which holds the message to display once the memory has run out.
        /// </summary>
        private string message;

        /// <summary>
        /// A member which holds the threshold under which the memory probe reports
        /// that memory is failing.
        /// </summary>
        private int minAvailableMemoryInMB;

        /// <summary>
        /// The polling rate for memory probing.
        /// </summary>
        private int period;

        /// <summary>
        /// Holds a value to identify, whether this instance will warn on memory run out. 
        /// </summary>
        private bool quiet;

        /// <summary>
        /// A member, which contains the used memory utils instance.
        /// </summary>
        private readonly IMemoryUtils memoryUtils;

        /// <summary>
        /// A member which holds a reference to ui service to display the message.
        /// </summary>
        private readonly IUIService uiService;

        /// <summary>
        /// Logger manager.
        /// </summary>
        private readonly IDSLoggerManager loggerManager;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance will attempt to
        /// recover from the forseen memory failure - i.e. whether it performs its
        /// actions (interrupting = true).
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is interrupting; otherwise, <c>false</c>.
        /// </value>
        public bool Interrupting
        {
            // Reads take the same lock as the setter, so a caller sees the flag only after Trigger
            // has fully set or cleared it.
            get 
            {
                lock (this.syncObject)
                {
                    return this.interrupting; 
                }
            }
            
            private set 
            {
                lock (this.syncObject)
                {
                    this.interrupting = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the message to display when the memory runs out.
        /// </summary>
        /// <value>
        /// The message to display.
        /// </value>
        public string Message 
        {
            // Reads are not locked, so a value set on another thread may be read slightly late.
            get 
            {
                //Do not sync this member, since most likely it will only be set at the outset
                // of a batch of uses.
                return this.message;
            }

            set 
            {
                lock (this.syncObject)
                {
                    this.message = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets value that determines what memory size will be required for the registered operations
        /// are still considered safe. If the memory drops below the given value, the registered actions
        /// will be performed.
        /// </summary>
        /// <value>
        /// Interrupt when memory drops below this value.
        /// </value>
        public int MinAvailableMemoryInMB
        {
            get 
            {
                return this.minAvailableMemoryInMB; 
            }

            set 
            {
                lock (this.syncObject)
                {
                    this.minAvailableMemoryInMB = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the period (poll rate).
        /// </summary>
        public int Period
        {
            get 
            {
                //No need to sync, since Monitor.Enter and Monitor.Exit form memory
                // barriers.
                return this.period; 
            }
            
            // The new value becomes both the due time and the repeat interval, in milliseconds, of
            // a running timer. If no timer exists yet, it applies at the next StartTimer.
            set 
            {
                try
                {
                    Monitor.Enter(this.syncObject);

                    // Save the value.
                    this.period = value;

                    // If a timer is already running, adjust the polling
                    // rate - Interrupting anyway.
                    if (this.timer != null)
                    {
                        // Changing the timer under syncObject keeps it from racing with StartTimer
                        // or StopTimer replacing or disposing the same instance.
                        this.timer.Change(this.Period, this.Period);
                    }
                }
                finally
                {
                    Monitor.Exit(this.syncObject);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is quiet. If quiet is false, the
        /// message will be displayed on memory run out.
        /// </summary>
        /// <value>
        ///   <c>true</c> if quiet; otherwise, <c>false</c>.
        /// </value>
        public bool Quiet
        {
            get 
            {
                return this.quiet; 
            }
            
            set 
            {
                lock (this.syncObject)
                {
                    this.quiet = value;
                }

            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryInterruptManager"/> class.
        /// </summary>
        public MemoryInterruptManager(IMemoryUtils memoryUtils, IUIService uiService, IDSLoggerManager loggerManager)
        {
            this.memItemDict = new ConcurrentDictionary<object, Action>();
            this.memLock = new object();
            this.syncObject = new object();
            // Default warning text. Setting Message to null or whitespace suppresses the warning
            // as well as setting Quiet does.
            this.message = Translator.Translate(Core.Resources.msg_DS_NotEnoughMemory);
            // Defaults are a 1 MB threshold and a 1000 ms poll. Callers usually raise the
            // threshold through SetMinAvailableMemoryInMBIfLower.
            this.minAvailableMemoryInMB = 1;
            this.period = 1000;
            this.loggerManager = loggerManager;
            this.memoryUtils = memoryUtils;
            this.uiService = uiService;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Makes sure, that this instance does not interrupt, if the Memory Run Out Value is higher
        /// than the existing one.
        /// This is usefull to consolidate multiple calls with different requirements, while always
        /// preserving the higher last value. 
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetMinAvailableMemoryInMBIfLower(int value)
        {
            // The threshold only ever rises here. With a current value of 50, a call with 200 sets
            // it to 200, while a call with 20 leaves it at 50.
            if (this.MinAvailableMemoryInMB < value)
            {
                this.MinAvailableMemoryInMB = value;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Only the timer is released. Registered actions stay in the dictionary and are not
            // run.
            this.StopTimer();
        }

        /// <summary>
        /// Determines whether the provided sender object is currently registered with this instance.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>true</c> if the sender is registered; else <c>false</c>.</returns>
        public bool IsRegistered(object sender)
        {
            if (sender == null)
            {
                return false;
            }

            return this.memItemDict.ContainsKey(sender);
        }

        /// <summary>
        /// Registers the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="performOnMemoryFailed">The perform on memory failed.</param>
        /// <remarks>
        /// Attention: performOnMemoryFailed is executed synchronously - so make sure, that this is
        /// short and quick.
        /// </remarks>
        public bool Register(object sender, Action performOnMemoryFailed)
        {
            // While Trigger runs its actions and clears the dictionary, new registrations are
            // refused, so nothing is added that the clear would silently drop.
            if (this.Interrupting)
            {
                return false;
            }

            if (sender == null)
            {
                return false;
            }

            // A sender already registered keeps its first action and the call returns false. A
            // null action is accepted but skipped by Trigger.
            bool result = this.memItemDict.TryAdd(sender, performOnMemoryFailed);
            
            // The timer is started even when TryAdd failed, because an existing entry still needs
            // monitoring.
            if (this.memItemDict.Count > 0)
            {
                this.StartTimer();
            }

            return result;
        }

        /// <summary>
        /// Unregisters the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void Unregister(object sender)
        {
            Action action;
            // Removing an unknown sender has no effect. The count check still runs, so the timer
            // stops once nothing is registered.
            this.memItemDict.TryRemove(sender, out action);

            if (this.memItemDict.Count == 0)
            {
                this.StopTimer();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Tests the available memory.
        /// </summary>
        /// <returns><c>true</c> if enough memory is available; otherwise <c>false</c></returns>
        private bool TestAvailableMemory()
        {
            return this.memoryUtils.IsMemoryAvailable(this.MinAvailableMemoryInMB);
        }

        /// <summary>
        /// Triggered, when a memory overflow is detected.
        /// </summary>
        private void Trigger()
        {
            try
            {
                // Set before any action runs, so TimerCallBack and Register both back off until
                // the finally block resets it.
                this.Interrupting = true;

                // On memory failed.
                // Parallel.ForEach skipped - since the entity itself would have to apply a delay to have
                // a consistent behaviour, and consume more memory itself then.
                foreach (var item in this.memItemDict)
                {
                    if (item.Value != null)
                    {
                        try
                        {
                            // Actions run one after another on the timer thread while memLock is
                            // held, so a slow action delays every later one and the next tick.
                            item.Value();
                        }
                        catch (Exception e)
                        {
                            // A failing action is logged and the loop continues, so one faulty
                            // sender does not keep the others from being interrupted.
                            this.loggerManager.LogError(e, Core.Resources.err_DS_InterruptManagerFailed);
                        }
                    }
                }

                if (this.memItemDict.Count > 0)
                {
                    // Every sender is dropped after an interrupt, so a sender must call Register
                    // again to be monitored.
                    this.memItemDict.Clear();

                    // Finally, show a message if desired.
                    if (!this.Quiet && !string.IsNullOrWhiteSpace(this.Message))
                    {
                        // The message is shown only when at least one sender was registered, never
                        // for an empty dictionary.
                        this.uiService.ShowMessage(this.Message);
                    }
                }
            }
            finally
            {                
                //No matter whether an exception occurs - we need to unregister this instance
                // and set interrupting to false - otherwise this would break when an
                // error occurs in some other location.
                this.StopTimer();
                // Cleared only after StopTimer, so no new tick can fire into a half-finished
                // interrupt.
                this.Interrupting = false;
            }
        }

        /// <summary>
        /// Starts the memory timer.
        /// </summary>
        private void StartTimer()
        {
            // Avoid multiple Starts.
            if (this.timer != null)
            {
                // Unlocked early exit. The timer itself is created under syncObject, the same lock
                // the Period setter uses.
                return;
            }
            
            lock (this.syncObject)
            {
                // The instance is passed as timer state, and TimerCallBack casts it back. Due time
                // and interval are both Period.
                this.timer = new Timer(this.TimerCallBack, this, this.Period, this.Period);
            }
        }

        /// <summary>
        /// Stops the memory timer.
        /// </summary>
        private void StopTimer()
        {
            // Avoid multiple Stops.
            if (this.timer == null) 
            {
                return; 
            }
            
            // Grab lock and make sure, the timer is really stopped.
            lock (this.syncObject)
            {
                // Disposing stops further callbacks from being scheduled, but a callback already
                // running finishes.
                if (this.timer != null)
                {
                    this.timer.Dispose();
                    this.timer = null;
                }
            }
        }

        /// <summary>
        /// Driver for the memory timer.
        /// </summary>
        /// <param name="obj">The manager instance to probe.</param>
        private void TimerCallBack(object obj)
        {
            // memLock serializes ticks, so two overlapping callbacks cannot both run Trigger.
            lock (this.memLock)
            {
                MemoryInterruptManager mem = obj as MemoryInterruptManager;
                if (mem == null) 
                {
                    return; 
                }

                // Enough memory means nothing to do this tick, and the timer keeps polling.
                if (mem.TestAvailableMemory())
                {
                    return;
                }

                // Skips a tick that arrives while an interrupt is already in progress.
                if (mem.Interrupting)
                {
                    return;
                }

                mem.Trigger();
            }
        }
        #endregion
    }
}
