/*
 * Runs one background job and exposes its progress as bindable state for a progress view. The
 * constructor wires a BackgroundWorker to the injected work handler and gives the handler that
 * same worker. StartWork publishes a lock event, can ask the system to stay awake, and queues the
 * worker's start through the dispatcher. DoWorkEventHandler runs the handler, progress reports
 * update the bar and text, and the completion handler releases the lock, restores the system state
 * and maps the handler's result to a ProgressState. Dispose asks running work to cancel and waits
 * for it before detaching the worker's handlers.
 */
using Core.Common;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using Core.Lib.ViewModel;
using FirmwareManager.Common.WorkHandlers;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace FirmwareManager.Common.ViewModels
{
    /// <summary>
    /// Each instance owns a single BackgroundWorker, created once and reused by every StartWork
    /// call; state and texts are kept as notifying properties so a bound view follows them.
    /// </summary>
    public class DeterminateProgressViewModel : BaseViewModel, IDeterminateProgressViewModel
    {
        #region Fields
        private readonly IDispatcherProxy dispatcherProxy;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Percent scale shared with ProgressChangedEventArgs.ProgressPercentage; a successful run
        /// forces CurrentProgress to this value.
        /// </summary>
        private readonly int maxProgress = 100;
        /// <summary>
        /// Localization key whose translation is passed as the format argument to each status
        /// template in GetProgressText.
        /// </summary>
        private readonly string progressNameXPath;
        private readonly ISystemStateManager systemStateManager;
        private BackgroundWorker backgroundWorker;
        private int currentProgress;
        private bool disposed;
        private uint estimatedTime;
        private string estimatedTimeText = string.Empty;
        private object handlerResultValue;
        private ILocalizationProvider localizationProvider;
        private ProgressState progressState;
        private string progressText;
        /// <summary>
        /// True while ProgressText holds the status text built by GetProgressText. A progress
        /// report carrying its own text clears it, so a language change then leaves that text
        /// alone. StartWork and the completion handler set it back to true.
        /// </summary>
        private bool p_WaitAndDispose = true;
        /// <summary>
        /// Volatile because DoWorkEventHandler clears it on the worker thread while the wait loop
        /// in Dispose reads it on another thread.
        /// </summary>
        private volatile bool workRunning;
        protected internal const string estimatedTimeStringXPath = "/FirmwareManager/Views/ProcessBar/EstimatedTime";
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeterminateProgressViewModel(ILocalizationProvider localizationProvider,
                                       IWorkHandler workHandler,
                                       ISystemStateManager systemStateManager,
                                       IDispatcherProxy dispatcherProxy,
                                       string progressNameXPath,
                                       bool showProgressText,
                                       bool showCancelButton,
                                       IEventAggregator eventAggregator = null,
                                       bool preventSystemSleep = false,
                                       uint estimatedTimeMinutes = 0)
        {
            this.progressText = string.Empty;

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanging;
            }

            this.localizationProvider = localizationProvider;
            this.WorkHandler = workHandler;
            this.PreventSystemSleep = preventSystemSleep;
            this.systemStateManager = systemStateManager;
            this.dispatcherProxy = dispatcherProxy;
            this.ShowCancelButton = showCancelButton;
            this.progressNameXPath = progressNameXPath;
            this.currentProgress = 0;
            this.progressState = ProgressState.NotStarted;
            this.ShowProgressText = showProgressText;
            this.CancelButton = new DelegateCommand(DoCancel);
            this.eventAggregator = eventAggregator;
            this.estimatedTime = estimatedTimeMinutes;
            this.ShowEstimatedTime = estimatedTimeMinutes > 0;
            // Runs after every field it reads is assigned. With the state still NotStarted it
            // leaves ProgressText empty, and an estimate of 0 minutes hides the estimated time
            // entirely.
            UpdateLocalizedTexts();
            InitializeBackgroundWorker();

            if (this.WorkHandler != null)
            {
                // The handler receives the same worker whose events are wired above, so any
                // ReportProgress call made on it reaches BackgroundWorkerProgressChanged.
                this.WorkHandler.BackgroundWorker = this.backgroundWorker;
            }
        }
        #endregion

        #region Properties
        public DelegateCommand CancelButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public int CurrentProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentProgress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like the other setters here, it raises a change notification only when the value
                // actually differs, so repeated reports of the same percentage stay quiet.
                if (value != currentProgress)
                {
                    currentProgress = value;
                    NotifyPropertyChanged("CurrentProgress");
                }
            }
        }

        public uint EstimatedTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return estimatedTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != estimatedTime)
                {
                    estimatedTime = value;
                    NotifyPropertyChanged("EstimatedTime");
                }
            }
        }

        public string EstimatedTimeText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return estimatedTimeText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != estimatedTimeText)
                {
                    estimatedTimeText = value;
                    NotifyPropertyChanged("EstimatedTimeText");
                }
            }
        }

        public object HandlerResultValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return handlerResultValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The operands are typed object, so != compares references: two separately boxed
                // equal values still count as a change and raise a notification.
                if (value != handlerResultValue)
                {
                    handlerResultValue = value;
                    NotifyPropertyChanged("HandlerResultValue");
                }
            }
        }

        public bool IsWorkCompleted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Succeeded, Canceled, Failed and any other state count as completed.
                if (ProgressState == ProgressState.NotStarted || ProgressState == ProgressState.InProgress)
                {
                    return false;
                }

                return true;
            }
        }

        public bool PreventSystemSleep { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public ProgressState ProgressState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return progressState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != progressState)
                {
                    progressState = value;
                    NotifyPropertyChanged("ProgressState");
                }
            }
        }

        public string ProgressText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return progressText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != progressText)
                {
                    progressText = value;
                    NotifyPropertyChanged("ProgressText");
                }
            }
        }

        public bool ShowCancelButton { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool ShowEstimatedTime { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool ShowProgressText { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        protected internal IWorkHandler WorkHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartWork()
        {
            // While the worker is still running, a repeated call returns without touching the
            // state, texts or lock.
            if (backgroundWorker != null && backgroundWorker.IsBusy)
            {
                return;
            }

            p_WaitAndDispose = true;
            // The state is set before GetProgressText runs, so the text uses the InProgress
            // template.
            ProgressState = ProgressState.InProgress;
            ProgressText = GetProgressText();

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Publish(true);
            }

            if (PreventSystemSleep)
            {
                systemStateManager.SetSystemRequired();
            }

            // Raised before the start is queued, so the flag is already set by the time DoWork
            // begins.
            workRunning = true;
            // The call is only queued on the dispatcher, so RunWorkerAsync runs after StartWork
            // has returned.
            dispatcherProxy.BeginInvoke(() => backgroundWorker.RunWorkerAsync());
        }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal string GetProgressText()
        {
            // The description is fetched before the switch even though NotStarted does not use it.
            var description = localizationProvider.GetTranslation(progressNameXPath);
            var progressState = ProgressState;
            switch (progressState)
            {
                case ProgressState.NotStarted:
                    return string.Empty;
                case ProgressState.Succeeded:
                    return string.Format(localizationProvider.GetTranslation("/FirmwareManager/Views/ProcessBar/CompletedMode/Completed"), description);
                case ProgressState.InProgress:
                    return string.Format(localizationProvider.GetTranslation("/FirmwareManager/Views/ProcessBar/InProgressMode/InProgress"), description);
                case ProgressState.Canceled:
                    return string.Format(localizationProvider.GetTranslation("/FirmwareManager/Views/ProcessBar/Cancelled"), description);
            }

            // Failed, and any state the switch does not name, falls through to the failed
            // template.
            return string.Format(localizationProvider.GetTranslation("/FirmwareManager/Views/ProcessBar/FailedMode/Failed"), description);
        }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless, since the flag is set at the very end.
            if (disposed)
            {
                return;
            }

            base.Dispose(disposing);

            if (disposing)
            {
                if (localizationProvider != null)
                {
                    localizationProvider.LanguageChanging -= LocalizationProvider_LanguageChanging;
                    // Clearing the reference after unsubscribing ensures LanguageChanging can no
                    // longer trigger UpdateLocalizedTexts.
                    localizationProvider = null;
                }

                if (WorkHandler != null)
                {
                    WorkHandler.Dispose();
                    // The handler is disposed before the wait loop below, while its work may still
                    // be running.
                    WorkHandler = null;
                }

                if (backgroundWorker != null)
                {
                    // CancelAsync is only a request. The loop polls every 200 ms until DoWork has
                    // returned, and the handlers are detached only after that. IsBusy alone is
                    // cleared only by the completion posted to the UI thread, which this loop holds
                    // when Dispose runs there.
                    while (backgroundWorker.IsBusy && workRunning)
                    {
                        backgroundWorker.CancelAsync();
                        Thread.Sleep(200);
                    }

                    // A completion still pending finds no handler once detached below, so its
                    // unlock and state reset are done here.
                    if (backgroundWorker.IsBusy)
                    {
                        eventAggregator?.GetEvent<LockRefreshAndDisconnectEvent>().Publish(false);
                        systemStateManager.SetDefaultState();
                    }

                    backgroundWorker.DoWork -= DoWorkEventHandler;
                    backgroundWorker.ProgressChanged -= BackgroundWorkerProgressChanged;
                    backgroundWorker.RunWorkerCompleted -= RunWorkerCompletedEventHandler;
                    backgroundWorker.Dispose();
                    backgroundWorker = null;
                }
            }

            disposed = true;
        }
        #endregion

        #region Private Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DoWorkEventHandler(object sender, DoWorkEventArgs e)
        {
            try
            {
                // With no event args there is nowhere to store a result, so the handler returns
                // before the cancellation check.
                if (e == null)
                {
                    return;
                }
                // Cancellation is checked only once, before the handler starts; after that,
                // whether a cancel stops the work depends on WorkHandler.DoWork.
                if (backgroundWorker.CancellationPending == true)
                {
                    e.Result = ProgressState.Canceled;
                    return;
                }

                // Whatever the handler returns reaches RunWorkerCompletedEventHandler as
                // RunWorkerCompletedEventArgs.Result.
                e.Result = WorkHandler.DoWork();
            }
            finally
            {
                // Dispose waits on this rather than on IsBusy.
                workRunning = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            WorkHandlerResult result = null;

            p_WaitAndDispose = true;

            // The lock and the system state are released first, before the result is inspected, so
            // they are undone whatever the outcome.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Publish(false);
            }

            systemStateManager.SetDefaultState();

            if (e != null)
            {
                // A Result that is not a WorkHandlerResult becomes null here and ends up as Failed
                // below.
                result = e.Result as WorkHandlerResult;
            }
            else
            {
                result = null;
            }

            HandlerResultValue = result?.Value;

            // A missing result maps to Failed. For example, a null e gives a null result, so
            // HandlerResultValue is null and the state is Failed.
            ProgressState = result?.Status ?? ProgressState.Failed;

            if (ProgressState == ProgressState.Succeeded)
            {
                // A run whose last report was 90 percent still shows 100 once it succeeds. Other
                // outcomes keep the last reported percentage.
                CurrentProgress = maxProgress;
            }

            // Rebuilt after the state is final, so the text names the outcome and replaces any
            // text a progress report supplied.
            ProgressText = GetProgressText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The reported percentage is used as given, with no clamping to 0..maxProgress.
            CurrentProgress = e.ProgressPercentage;

            if (e.UserState != null)
            {
                // The reported object's text replaces the status text, and clearing the flag keeps
                // UpdateLocalizedTexts from overwriting it until the next start or completion.
                ProgressText = e.UserState.ToString();
                p_WaitAndDispose = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoCancel()
        {
            // Only sets CancellationPending on the worker; it does not stop work that is already
            // inside the handler.
            backgroundWorker.CancelAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeBackgroundWorker()
        {
            // Guards against attaching the three handlers a second time.
            if (backgroundWorker != null)
            {
                return;
            }

            BackgroundWorker worker = new BackgroundWorker();
            // Without these two flags, BackgroundWorker throws InvalidOperationException on
            // CancelAsync and ReportProgress.
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            backgroundWorker = worker;

            backgroundWorker.DoWork += DoWorkEventHandler;
            backgroundWorker.ProgressChanged += BackgroundWorkerProgressChanged;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompletedEventHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Re-renders texts while the provider switches languages, subject to the checks in
            // UpdateLocalizedTexts.
            UpdateLocalizedTexts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLocalizedTexts()
        {
            if (ShowEstimatedTime)
            {
                // The stored minutes become the format argument; for example, an estimate of 15
                // fills the template's placeholder with 15.
                EstimatedTimeText = string.Format(localizationProvider.GetTranslation("/FirmwareManager/Views/ProcessBar/EstimatedTime"), estimatedTime);
            }

            // Skipped when a progress report has supplied its own text, which carries no
            // translation key to re-render.
            if (p_WaitAndDispose)
            {
                ProgressText = GetProgressText();
            }
        }
        #endregion
    }
}
