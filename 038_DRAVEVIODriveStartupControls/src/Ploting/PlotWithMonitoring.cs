/*
 * Runs live monitoring on top of the base chart control, polling start and stop conditions on a
 * WinForms timer created in the constructor. The controller's Start button validates the data
 * items and either resumes or enables monitoring. The MonitoringEnabled setter restarts the timer
 * and registers or unregisters with the memory interrupt manager. On each tick, an active run is
 * ended by the first true stop condition; otherwise the first true start condition, or the absence
 * of any, starts one. Then, under m_syncRoot, buffered data is flushed and the axes are refitted.
 * ResetMonitoring(string) is the single stop path, used by the Stop button, stop conditions and
 * the memory interrupt callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;
using Cursor = System.Windows.Forms.Cursor;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class PlotWithMonitoring : Plot, IPlotWithMonitoringView, IPlotView
    {
        #region Events
        public virtual event EventHandler<MonitoringEventArgs> MonitoringStarted;

        /// <summary>
        /// Raised only from ResetMonitoring(string), and only when a run was active.
        /// </summary>
        public virtual event EventHandler<MonitoringEventArgs> MonitoringStoped;
        #endregion

        /// <summary>
        /// The condition lists and the timer are built after InitializeComponent; the timer does
        /// not run until MonitoringEnabled is assigned.
        /// </summary>
        public PlotWithMonitoring()
        {
            InitializeComponent();
            m_startConditions = new List<IMonitoringCondition>();
            m_stopConditions = new List<IMonitoringCondition>();
            m_timer = new Timer();
            m_timer.Tick += OnTimerTick;
        }

        #region IPlotWithMonitoringView Members

        public virtual bool ControlerEnabled
        {
            get { return m_plotConroler.Enabled; }
            set { m_plotConroler.Enabled = value; }
        }

        public virtual bool DisplayControler
        {
            get { return m_plotConroler.Visible; }
            set { m_plotConroler.Visible = value; }
        }

        /// <summary>
        /// Copied into every MonitoringEventArgs and reset to false by the Start, Pause and Stop
        /// handlers.
        /// </summary>
        public virtual bool FakeMonitoringPause { get; set; }

        /// <summary>
        /// Set to true only by StartMonitoring and to false only by ResetMonitoring(string).
        /// </summary>
        public virtual bool IsMonitoringStarted { get; private set; }

        public virtual bool IsPaused => m_plotConroler.IsPaused;

        /// <summary>
        /// There is no equality check, so every assignment restarts the timer and registers again
        /// or stops again. Assigning false starts the timer, and ResetMonitoring(string) then stops
        /// it at once.
        /// </summary>
        public virtual bool MonitoringEnabled
        {
            get { return m_monitoringEnabled; }
            set
            {
                m_monitoringEnabled = value;
                m_timer.Start();
                if (value)
                {
                    // The callback uses Invoke to run the stop path on the control's thread and
                    // waits for it.
                    m_memoryInterruptManager.Register(this, () => Invoke(new MethodInvoker(() => ResetMonitoring(string.Empty))));
                }
                else
                {
                    ResetMonitoring(string.Empty);
                    m_memoryInterruptManager.Unregister(this);
                }
            }
        }
        public virtual bool StartButtonEnabled
        {
            get { return m_plotConroler.StartButtonEnabled; }
            set { m_plotConroler.StartButtonEnabled = value; }
        }

        public virtual bool StartButtonVisible
        {
            get { return m_plotConroler.StartButtonVisible; }
            set { m_plotConroler.StartButtonVisible = value; }
        }

        public virtual ICollection<IMonitoringCondition> StartConditions => m_startConditions;

        public virtual ICollection<IMonitoringCondition> StopConditions => m_stopConditions;

        string IPlotView.Name => Name;
        #endregion

        #region Methods
        /// <summary>
        /// Despite its name, this overload starts nothing itself: it clears the chart, disables the
        /// cursor and enables monitoring, and the next tick decides whether a run begins.
        /// </summary>
        public virtual void ResetMonitoring()
        {
            Clear();
            m_cursorArea.CursorEnabled = false;
            MonitoringEnabled = true;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Keeps the newest data in view while running. Example: an interval of 5, a zoomed view of
        /// size 2 and a data maximum of 30 give position 28 and size 2, which shows 28 to 30.
        /// Stopped or paused, the current view's position and size are kept. A non-positive
        /// interval, or a maximum within it, falls back to the base class.
        /// </summary>
        protected override void AdjustXAxisToFixedSize(double dataMin, double dataMax)
        {
            if (double.IsNaN(dataMin) || double.IsNaN(dataMax))
            {
                return;
            }

            var done = false;
            var xAxisLength = MathEx.MilisecondsToSeconds(XAxisLength);
            if (xAxisLength > 0d)
            {
                var size = xAxisLength;
                // Both bounds are clamped to the plot limits before the maximum is compared with
                // the interval.
                var min = ChartExtensions.TrimValueToPlotLimits(dataMin);
                var max = ChartExtensions.TrimValueToPlotLimits(dataMax);
                if (max > xAxisLength)
                {
                    SetXAxisDefaultLabelStyleFormat();
                    var axisX = ChartArea.AxisX;
                    double position;
                    if (IsMonitoringStarted && !IsPaused)
                    {
                        if (axisX.ScaleView.IsZoomed)
                        {
                            position = max - axisX.ScaleView.Size;
                            size = axisX.ScaleView.Size;
                        }
                        else
                        {
                            position = max - xAxisLength;
                        }
                    }
                    else
                    {
                        position = axisX.ScaleView.Position;
                        size = axisX.ScaleView.Size;
                    }
                    axisX.Minimum = min;
                    axisX.Maximum = max;
                    axisX.ScaleView.Size = size;
                    axisX.ScaleView.Scroll(position);
                    done = true;
                }
            }

            if (!done)
            {
                base.AdjustXAxisToFixedSize(dataMin, dataMax);
            }
        }
        /// <summary>
        /// Unhooks Tick before disposing the timer and nulls it, so a repeated Dispose skips the
        /// timer block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_timer != null)
            {
                m_timer.Tick -= OnTimerTick;
                m_timer.Dispose();
                m_timer = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected override void OnChartMouseDoubleClick(MouseEventArgs e)
        {
            // While running and not paused, double-clicks do not reach the base chart.
            if (IsMonitoringStarted && !IsPaused)
            {
                return;
            }
            base.OnChartMouseDoubleClick(e);
        }
        protected override void OnDataItemsCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Start is enabled only with at least one item and no active run.
            StartButtonEnabled = (m_dataItems.Count > 0) && !IsMonitoringStarted;
            base.OnDataItemsCollectionChanged(e);
        }
        /// <summary>
        /// Called from the tick: it resets both zooms so the live view follows new data, locks the
        /// cursor menu and raises MonitoringStarted.
        /// </summary>
        protected virtual void StartMonitoring(string reason)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Chart.DefaultArea().AxisX.ScaleView.ZoomReset();
                Chart.DefaultArea().AxisY.ScaleView.ZoomReset();

                IsMonitoringStarted = true;
                addCursorToolStripMenuItem.Enabled = false;
                removeCursorStripMenuItem.Enabled = false;

                LogDataItems(ReadOnlyDataItems);
                MonitoringStartedEventHandler(reason);
                LoggerManager.LogInformation("Plotting started.");

                // If the subscription manager reports it is not plotting, monitoring is disabled,
                // which runs ResetMonitoring(string) and raises MonitoringStoped right after
                // MonitoringStarted.
                if (!m_plotSubscriptionManager.IsPlotting)
                {
                    MonitoringEnabled = false;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Hides the controller together with the legend, or shows both and re-centres the
        /// controller for the current size.
        /// </summary>
        protected override void SwitchPlotControler()
        {
            if (DisplayControler)
            {
                Chart.DefaultLegend().Enabled = false;
                DisplayControler = false;
                btnControlSwitch.Image = Properties.Resources.PinOff;
                return;
            }
            Chart.DefaultLegend().Enabled = true;
            DisplayControler = true;
            btnControlSwitch.Image = Properties.Resources.PinOn;

            UpdatePlotControlerLocation();
        }
        /// <summary>
        /// Centres the controller 4 pixels above the bottom edge. Example: width 300 and controller
        /// width 130 give x = 150 - 65 = 85.
        /// </summary>
        protected override void UpdatePlotControlerLocation()
        {
            if (IsDisposed)
                return;
            if (m_plotConroler == null)
                return;
            if (m_plotConroler.IsDisposed)
                return;
            var x = Width / 2 - m_plotConroler.Width / 2;
            m_plotConroler.Location = new Point(x, Height - m_plotConroler.Height - 4);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Logs the display names of the given items, joined with the separator constant, through a
        /// logging template.
        /// </summary>
        private void LogDataItems(IList<DataItem> items)
        {
            var dataItemsNames = items.Select(x => x.DisplayName);
            var value = string.Join(WIN32TraceContants.COMMA, dataItemsNames);
            LoggerManager.LogInformation(LoggingConstants.DURING_PLOT_SIGNALS_USED, value);
        }

        private void MonitoringStartedEventHandler(string reason)
        {
            MonitoringStarted.Raise(this, new MonitoringEventArgs(reason, FakeMonitoringPause));
        }

        private void MonitoringStopedEventHandler(string reason)
        {
            MonitoringStoped.Raise(this, new MonitoringEventArgs(reason, FakeMonitoringPause));
        }

        /// <summary>
        /// Only the timer stops; IsMonitoringStarted stays true, so the run is still started while
        /// the cursor menu is usable.
        /// </summary>
        private void PauseMonitoring()
        {
            m_timer.Stop();
            addCursorToolStripMenuItem.Enabled = true;
            removeCursorStripMenuItem.Enabled = true;
            LoggerManager.LogInformation("Plotting paused.");
        }

        /// <summary>
        /// Restarts the timer and removes any cursor, since cursor editing is only allowed while
        /// paused or stopped.
        /// </summary>
        private void ResumeMonitoring()
        {
            m_timer.Start();
            m_cursorArea.CursorEnabled = false;
            addCursorToolStripMenuItem.Enabled = false;
            removeCursorStripMenuItem.Enabled = false;
            LoggerManager.LogInformation("Plotting resumed.");
        }

        /// <summary>
        /// Comments change only on OK with different text, so OnCommentsChanged is not raised for
        /// an unchanged value.
        /// </summary>
        private void OnCommentsClick(object sender, EventArgs e)
        {
            CommentsDialog.Comments = Comments;
            if (CommentsDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            var comments = CommentsDialog.Comments;
            if (Comments != comments)
            {
                Comments = comments;
                OnCommentsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Pause button handler: IsPaused is read as the controller's state after the click. Paused
        /// halts the timer; otherwise the timer restarts.
        /// </summary>
        private void OnFakeMonitoringPauseClick(object sender, EventArgs e)
        {
            FakeMonitoringPause = false;
            if (!IsPaused)
            {
                ResumeMonitoring();
            }
            else
            {
                PauseMonitoring();
            }
        }

        /// <summary>
        /// Start button: validates subscriptions only when not paused, then resumes a paused run or
        /// clears and enables monitoring.
        /// </summary>
        private void OnStartButtonClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                FakeMonitoringPause = false;

                if (!IsPaused)
                {
                    var notValidDataItems = m_plotSubscriptionManager.GetNotValidDataItems(m_dataItems);
                    if (notValidDataItems.Count > 0)
                    {
                        // Each invalid item becomes a "- "-prefixed entry that is formatted into
                        // the translated message.
                        var signalsList = notValidDataItems.Select(x => "- " + x.TranslatedDisplayName).Concat(WIN32TraceContants.RN);
                        var message = string.Format(Translator.Translate(MessageConstants.PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS), signalsList);

                        LoggerManager.LogInformation(message);
                        Cursor.Current = Cursors.Default;

                        var result = m_uiService.ShowMessage(message,
                            Translator.Translate(MessageConstants.PLOTTING_FAILED_TO_SUBSCRIBE_TO_SIGNALS_TITLE),
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                        // Cancel aborts with nothing changed; OK removes the invalid items and
                        // continues.
                        if (result == DialogResult.Cancel)
                        {
                            return;
                        }
                        Cursor.Current = Cursors.WaitCursor;
                        RemoveInvalidDataItems(notValidDataItems);
                    }
                }

                // If validation removed every item, or there were none, nothing happens.
                if (m_dataItems.Count > 0)
                {
                    if (IsPaused)
                    {
                        ResumeMonitoring();
                        return;
                    }
                    RefreshTranslatedTexts();
                    // The run itself begins on the next timer tick, not here.
                    ResetMonitoring();
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void OnStopButtonClick(object sender, EventArgs e)
        {
            FakeMonitoringPause = false;
            // Goes through the setter, which stops the run and unregisters from the memory
            // interrupt manager.
            MonitoringEnabled = false;
        }

        /// <summary>
        /// Advances the state first, then flushes data if a run is active. Conditions are evaluated
        /// in list order and only the first true one acts. With no start conditions, the first tick
        /// after enabling starts a run with an empty reason.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (IsMonitoringStarted)
            {
                foreach (var condition in m_stopConditions)
                {
                    if (condition.Evaluate())
                    {
                        // This stops the timer and clears IsMonitoringStarted, so the lock block
                        // below returns without flushing.
                        ResetMonitoring(condition.Description);
                        break;
                    }
                }
            }
            else if (m_startConditions.Count != 0)
            {
                foreach (var condition in m_startConditions)
                {
                    if (condition.Evaluate())
                    {
                        // A run triggered by a condition always begins on an empty chart.
                        Clear();
                        StartMonitoring(condition.Description);
                        break;
                    }
                }
            }
            else
            {
                StartMonitoring(string.Empty);
            }
            lock (m_syncRoot)
            {
                if (!IsMonitoringStarted)
                {
                    return;
                }
                // While the memory interrupt manager is interrupting, data stays buffered instead
                // of being flushed.
                if (m_memoryInterruptManager.Interrupting)
                {
                    return;
                }
                // Passes an estimate computed from the data items and 60 to the manager before
                // each flush.
                m_memoryInterruptManager.SetMinAvailableMemoryInMBIfLower(PlotExtensions.EstimatePlotSizeInMemoryInMB(m_dataItems, 60));
                m_dataItems.FlushItemsData();
                HasAnyData = CheckIfHasAnyData();
                // The axis refit is dispatched through InvokeOnGui while m_syncRoot is held.
                this.InvokeOnGui(AdjustAxises);
            }
        }
        /// <summary>
        /// The only stop path: it always stops the timer and logs, while the state reset, final
        /// flush and MonitoringStoped happen only if a run was active.
        /// </summary>
        private void ResetMonitoring(string reason)
        {
            m_timer.Stop();
            if (IsMonitoringStarted)
            {
                IsMonitoringStarted = false;
                addCursorToolStripMenuItem.Enabled = true;
                removeCursorStripMenuItem.Enabled = true;
                // The final flush takes the same lock as the tick, so buffered data reaches the
                // chart before AdjustAxises runs.
                lock (m_syncRoot)
                {
                    m_dataItems.FlushItemsData();
                }
                AdjustAxises();
                MonitoringStopedEventHandler(reason);
            }
            LoggerManager.LogInformation(MessageConstants.PLOTTING_RESETED);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Creates the controller and wires its Stop, Comments, Pause and Start clicks to the
        /// handlers. Child index 0 puts it at the front of the z-order, above the chart.
        /// </summary>
        private void InitializeComponent()
        {
            m_plotConroler = new PlotConroler();
            SuspendLayout();
            // 
            // m_plotConroler
            // 
            m_plotConroler.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_plotConroler.BackColor = Color.White;
            m_plotConroler.Location = new Point(181, 289);
            m_plotConroler.Name = "m_plotConroler";
            m_plotConroler.Size = new Size(130, 23);
            m_plotConroler.StartButtonEnabled = true;
            m_plotConroler.StartButtonVisible = true;
            m_plotConroler.TabIndex = 8;
            m_plotConroler.StopClick += OnStopButtonClick;
            m_plotConroler.CommentsClick += OnCommentsClick;
            m_plotConroler.PauseClick += OnFakeMonitoringPauseClick;
            m_plotConroler.StartClick += OnStartButtonClick;
            // 
            // PlotWithMonitoring
            // 
            Controls.Add(m_plotConroler);
            Name = WIN32TraceContants.WINTRACE_SERVICE;
            Controls.SetChildIndex(m_plotConroler, 0);
            ResumeLayout(false);
        }
        #endregion

        #region Variables
        /// <summary>
        /// Backs the pause state, the button flags and the visibility exposed by the view
        /// properties.
        /// </summary>
        private PlotConroler m_plotConroler;
        private bool m_monitoringEnabled;
        /// <summary>
        /// Polling timer for conditions and data flushes; it is null after Dispose.
        /// </summary>
        private Timer m_timer;
        /// <summary>
        /// Exposed through StartConditions and evaluated in order on each tick while no run is
        /// active.
        /// </summary>
        private List<IMonitoringCondition> m_startConditions;
        private List<IMonitoringCondition> m_stopConditions;
        #endregion
    }
}
