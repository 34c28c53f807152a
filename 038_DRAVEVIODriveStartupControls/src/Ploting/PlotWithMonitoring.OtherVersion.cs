/*
 * Runs live monitoring on top of the base chart control, driven by a WinForms timer, a small
 * button controller and lists of start and stop conditions. While a run is active, each tick of
 * timer1 checks the stop conditions. Otherwise it checks the start conditions, or starts at once
 * when there are none. Then, under m_syncRoot, it flushes buffered item data into the chart and
 * refits the axes. The controller's Start, Pause and Stop buttons move the state between enabled,
 * started and paused. The memory interrupt manager can end a run through ClearPlotDataFromOutside,
 * which marshals the stop onto the control's own thread. m_isMonitoringStarted and IsPaused
 * together decide how the X axis scrolls and whether double-clicks reach the base chart.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class PlotWithMonitoring : Plot, IPlotWithMonitoringView, IPlotView
    {
        /// <summary>
        /// Raised by StartMonitoring with the triggering reason (a start condition's description or
        /// an empty string) and the current FakeMonitoringPause flag.
        /// </summary>
        public virtual event EventHandler<MonitoringEventArgs> MonitoringStarted;

        /// <summary>
        /// Raised by StopMonitoring only when a run had actually started, so stopping while idle
        /// raises nothing.
        /// </summary>
        public virtual event EventHandler<MonitoringEventArgs> MonitoringStoped;

        public virtual bool ControlerEnabled
        {
            get { return PlotConroler.Enabled; }
            set { PlotConroler.Enabled = value; }
        }

        public virtual bool DisplayControler
        {
            get { return PlotConroler.Visible; }
            set { PlotConroler.Visible = value; }
        }

        /// <summary>
        /// Copied into every MonitoringEventArgs; the Start, Pause and Stop button handlers each
        /// reset it to false before acting.
        /// </summary>
        public virtual bool FakeMonitoringPause { get; set; }

        public virtual bool IsMonitoringStarted
        {
            get { return m_isMonitoringStarted; }
        }

        /// <summary>
        /// Pause state is owned by the controller; OnPause treats a true value here as the request
        /// to pause.
        /// </summary>
        public virtual bool IsPaused
        {
            get { return PlotConroler.IsPaused; }
        }

        public virtual bool MonitoringEnabled
        {
            get { return m_monitoringEnabled; }
            set
            {
                // Assigning the current value returns early, so nothing is registered twice and a
                // second false does not stop again.
                if (value == m_monitoringEnabled)
                    return;

                m_monitoringEnabled = value;
                // The timer starts in both branches; on false, StopMonitoring below stops it
                // straight away, so only true leaves it running.
                timer1.Start();

                if (value)
                {
                    // ClearPlotDataFromOutside becomes the callback the memory interrupt manager
                    // uses to end this plot's run.
                    m_memoryInterruptManager.Register(this, ClearPlotDataFromOutside);
                }
                else
                {
                    // Stops first (final flush, axis refit and MonitoringStoped if a run was
                    // active), then unregisters so no later memory callback reaches this control.
                    StopMonitoring(string.Empty);
                    m_memoryInterruptManager.Unregister(this);
                }
            }
        }

        public virtual bool StartButtonEnabled
        {
            get { return PlotConroler.StartButtonEnabled; }
            set { PlotConroler.StartButtonEnabled = value; }
        }

        public virtual bool StartButtonVisible
        {
            get { return PlotConroler.StartButtonVisible; }
            set { PlotConroler.StartButtonVisible = value; }
        }

        public virtual ICollection<IMonitoringCondition> StartConditions
        {
            get { return m_startConditions; }
        }

        public virtual ICollection<IMonitoringCondition> StopConditions
        {
            get { return m_stopConditions; }
        }

        string IPlotView.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// Clears the chart, disables the cursor and enables monitoring; the next tick decides
        /// whether to start at once or wait for a start condition.
        /// </summary>
        public virtual void ResetMonitoring()
        {
            Clear();
            m_cursorArea.CursorEnabled = false;
            MonitoringEnabled = true;
            // Needed because the MonitoringEnabled setter returns early when it is already true,
            // and in that case it would not restart the timer.
            timer1.Start();
        }

        /// <summary>
        /// Enters the running state: both axis zooms are reset so the live view follows new data,
        /// the cursor menu items are locked and MonitoringStarted is raised.
        /// </summary>
        protected virtual void StartMonitoring(string reason)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                ChartExtensions.DefaultArea(Chart).AxisX.ScaleView.ZoomReset();
                ChartExtensions.DefaultArea(Chart).AxisY.ScaleView.ZoomReset();

                m_isMonitoringStarted = true;

                addCursorToolStripMenuItem.Enabled = false;
                removeCursorStripMenuItem.Enabled = false;

                LogDataItems(ReadOnlyDataItems);

                OnMonitoringStarted(reason);

                LoggerManager.LogInformation("Plotting started.");

                // When the subscription manager reports it is not plotting, monitoring is disabled
                // again. If it was enabled, StopMonitoring then raises MonitoringStoped right
                // after MonitoringStarted.
                if (!m_plotSubscriptionManager.IsPlotting)
                    MonitoringEnabled = false;
            }
            finally { System.Windows.Forms.Cursor.Current = Cursors.Default; }
        }

        /// <summary>
        /// Always stops the timer and logs; the state reset, flush and event only run when a run
        /// was active, so a second call just stops the timer and logs.
        /// </summary>
        private void StopMonitoring(string reason)
        {
            timer1.Stop();

            if (m_isMonitoringStarted)
            {
                m_isMonitoringStarted = false;

                addCursorToolStripMenuItem.Enabled = true;
                removeCursorStripMenuItem.Enabled = true;

                // The final flush takes m_syncRoot, the same lock the tick holds while flushing,
                // so buffered data is in the chart before the axes are refitted.
                lock (m_syncRoot)
                {
                    m_dataItems.FlushItemsData();
                }
                AdjustAxises();

                OnMonitoringStoped(reason);
            }

            LoggerManager.LogInformation("Plotting stopped.");
        }

        private void OnMonitoringStarted(string reason)
        {
            // The null-conditional skips raising when no handler is attached.
            MonitoringStarted?.Raise(this, new MonitoringEventArgs(reason, FakeMonitoringPause));
        }

        private void OnMonitoringStoped(string reason)
        {
            MonitoringStoped?.Raise(this, new MonitoringEventArgs(reason, FakeMonitoringPause));
        }

        /// <summary>
        /// Pausing only halts the timer; m_isMonitoringStarted stays true, so the run still counts
        /// as started while the cursor menu is usable.
        /// </summary>
        private void PauseMonitoring()
        {
            timer1.Stop();
            addCursorToolStripMenuItem.Enabled = true;
            removeCursorStripMenuItem.Enabled = true;
            LoggerManager.LogInformation("Plotting paused.");
        }

        /// <summary>
        /// Restarts the timer and removes any cursor, because cursor editing is only allowed while
        /// paused or stopped.
        /// </summary>
        private void ResumeMonitoring()
        {
            timer1.Start();
            m_cursorArea.CursorEnabled = false;
            addCursorToolStripMenuItem.Enabled = false;
            removeCursorStripMenuItem.Enabled = false;
            LoggerManager.LogInformation("Plotting resumed.");
        }

        /// <summary>
        /// Invoke runs the stop on the thread that owns the control and waits for it to finish
        /// before returning to the memory interrupt manager.
        /// </summary>
        private void ClearPlotDataFromOutside()
        {
            this.Invoke((MethodInvoker)delegate () 
            {
                ClearPlotDataFromOutsideInternal();
            }
            );
        }

        private void ClearPlotDataFromOutsideInternal()
        {
            StopMonitoring(string.Empty);
        }

        /// <summary>
        /// Start button: validates subscriptions only for a fresh start. It then either resumes a
        /// paused run or resets and enables monitoring.
        /// </summary>
        private void OnStart(object sender, EventArgs eventArgs)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                FakeMonitoringPause = false;

                if (!IsPaused)
                {
                    // Skipped when paused, so resuming never re-validates the items.
                    var invalidDataItens = m_plotSubscriptionManager.GetNotValidDataItems(m_dataItems);
                    if (invalidDataItens.Count > 0)
                    {
                        var tagsString = invalidDataItens.Select(item => "\n" + item.TranslatedDisplayName).Concat("");
                        string message = string.Format(Translator.Translate("IDS_MSG_PLOT_SIGNAL_NOT_VALID"), tagsString);
                        LoggerManager.LogInformation(message);
                        // The normal cursor is restored while the message box is shown and set
                        // back to waiting afterwards.
                        System.Windows.Forms.Cursor.Current = Cursors.Default;
                        // Cancel leaves the items and state untouched; OK removes the invalid
                        // items and continues with the rest.
                        if (m_uiService.ShowMessage(message, Translator.Translate("IDS_MSG_TITLE_PLOT_SIGNAL_NOT_VALID"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                            return;
                        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                        RemoveInvalidDataItems(invalidDataItens);
                    }
                }

                // If every item was removed, or there were none, nothing starts.
                if (m_dataItems.Count <= 0)
                    return;

                if (IsPaused)
                {
                    ResumeMonitoring();
                    return;
                }

                // A fresh start does not call StartMonitoring directly; ResetMonitoring enables
                // the timer and the next tick starts the run.
                RefreshTranslatedTexts();
                ResetMonitoring();
            }
            finally { System.Windows.Forms.Cursor.Current = Cursors.Default; }
        }

        private void OnPause(object sender, EventArgs eventArgs)
        {
            // The controller has already changed its pause state, so IsPaused tells which way to
            // go.
            FakeMonitoringPause = false;
            if (IsPaused)
                PauseMonitoring();
            else
                ResumeMonitoring();
        }

        private void OnStop(object sender, EventArgs eventArgs)
        {
            FakeMonitoringPause = false;
            // Goes through the MonitoringEnabled setter, which stops the run and unregisters from
            // the memory interrupt manager.
            MonitoringEnabled = false;
        }

        /// <summary>
        /// Each tick first advances the state, then flushes data if a run is active. With no start
        /// conditions, the first tick after enabling starts a run with an empty reason. If stop
        /// conditions A and B are both true on one tick, only A's description is reported because
        /// the loop breaks at the first match.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs eventArgs)
        {
            if (m_isMonitoringStarted)
            {
                foreach (var condition in m_stopConditions)
                {
                    if (condition.Evaluate())
                    {
                        StopMonitoring(condition.Description);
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
                        // A run started by a condition always begins on an empty chart.
                        Clear();
                        StartMonitoring(condition.Description);
                        break;
                    }
                }
            }
            else
                StartMonitoring(string.Empty);

            lock (m_syncRoot)
            {
                // A stop on this same tick lands here and returns without flushing.
                if (!m_isMonitoringStarted)
                    return;

                // While the memory interrupt manager is interrupting, data stays buffered and is
                // not flushed to the chart.
                if (m_memoryInterruptManager.Interrupting)
                    return;

                // Passes an estimate computed from the data items and 60 to the manager before
                // every flush.
                m_memoryInterruptManager.SetMinAvailableMemoryInMBIfLower(PlotExtensions.EstimatePlotSizeInMemoryInMB(m_dataItems, 60));
                m_dataItems.FlushItemsData();
                HasAnyData = CheckIfHasAnyData();

                // The axis refit is dispatched through InvokeOnGui while m_syncRoot is still held.
                this.InvokeOnGui(AdjustAxises);
            }
        }

        protected override void OnChartMouseDoubleClick(MouseEventArgs e)
        {
            // While running and not paused, double-clicks are ignored; base handling only applies
            // when stopped or paused.
            if (!IsMonitoringStarted || IsPaused)
                base.OnChartMouseDoubleClick(e);
        }

        protected override void OnDataItemsCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Start is offered only with at least one item and no active run.
            StartButtonEnabled = m_dataItems.Count > 0 && !IsMonitoringStarted;
            base.OnDataItemsCollectionChanged(e);
        }

        /// <summary>
        /// Joins the display names with commas and logs them; StartMonitoring passes every
        /// read-only data item.
        /// </summary>
        void LogDataItems(IList<DataItem> itens)
        {
            var displayNames = itens.Select(x => x.DisplayName);
            var names = string.Join(",", displayNames);
            LoggerManager.LogInformation("Invalid signals found:{0}", names);
        }

        /// <summary>
        /// Centres the controller horizontally, 4 pixels above the bottom edge. Example: width 400
        /// and controller width 130 give x = 200 - 65 = 135.
        /// </summary>
        protected override void UpdatePlotControlerLocation()
        {
            if (IsDisposed || PlotConroler == null || PlotConroler.IsDisposed)
                return;

            int x = Width / 2 - PlotConroler.Width / 2;
            PlotConroler.Location = new Point(x, Height - PlotConroler.Height - 4);
        }

        /// <summary>
        /// Creates the controller, wires its four click events to the handlers below and adds it as
        /// a child control.
        /// </summary>
        void InitComponents()
        {
            PlotConroler = new PlotConroler();
            SuspendLayout();
            PlotConroler.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            PlotConroler.BackColor = Color.White;
            PlotConroler.Location = new Point(181, 289);
            PlotConroler.Name = "PlotConroler";
            PlotConroler.Size = new Size(130, 23);
            PlotConroler.StartButtonEnabled = true;
            PlotConroler.StartButtonVisible = true;
            PlotConroler.TabIndex = 8;
            this.PlotConroler.StopClick += OnStop;
            this.PlotConroler.CommentsClick += PlotConroler_CommentsClick;
            this.PlotConroler.PauseClick += OnPause;
            this.PlotConroler.StartClick += OnStart;
            Controls.Add(PlotConroler);
            Name = "PlotWithMonitoring";
            // Child index 0 puts the controller at the front of the z-order, above the chart.
            Controls.SetChildIndex(PlotConroler, 0);
            ResumeLayout(false);
        }

        /// <summary>
        /// Comments change only when the dialog returns OK and the text differs, so
        /// OnCommentsChanged is not raised for an unchanged value.
        /// </summary>
        private void PlotConroler_CommentsClick(object sender, EventArgs e)
        {
            CommentsDialog.Comments = Comments;
            if (CommentsDialog.ShowDialog() != DialogResult.OK)
                return;
            var comments = CommentsDialog.Comments;
            if (Comments != comments)
            {
                Comments = comments;
                OnCommentsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hides or shows the controller together with the legend; showing them also re-centres the
        /// controller for the current size.
        /// </summary>
        protected override void SwitchPlotControler()
        {
            if (DisplayControler)
            {
                ChartExtensions.DefaultLegend(Chart).Enabled = false;
                DisplayControler = false;
                btnControlSwitch.Image = Properties.Resources.PinOff;
            }
            else
            {
                ChartExtensions.DefaultLegend(Chart).Enabled = true;
                DisplayControler = true;
                btnControlSwitch.Image = Properties.Resources.PinOn;
                UpdatePlotControlerLocation();
            }
        }

        /// <summary>
        /// Keeps the newest data in view while running, and keeps the user's view while stopped or
        /// paused. Example: an interval of 10 and a data maximum of 25, running and unzoomed, give
        /// a view of size 10 scrolled to 15, which shows 15 to 25. When the interval is not
        /// positive or the maximum is within it, the base class handles the axis.
        /// </summary>
        protected override void AdjustXAxisToFixedSize(double dataMin, double dataMax)
        {
            if (double.IsNaN(dataMin) || double.IsNaN(dataMax))
                return;

            bool adjusted = false;
            double interval = MathEx.MilisecondsToSeconds(XAxisLength);
            if (interval > 0d)
            {
                double scroll, size = interval;
                // Both bounds are trimmed to the plot limits before the maximum is compared with
                // the interval.
                double min = dataMin.TrimValueToPlotLimits();
                double max = dataMax.TrimValueToPlotLimits();

                if (max > interval)
                {
                    SetXAxisDefaultLabelStyleFormat();

                    var Axis = ChartArea.AxisX;
                    if (IsMonitoringStarted && !IsPaused)
                    {
                        if (Axis.ScaleView.IsZoomed)
                        {
                            // When zoomed, the user's zoom width is kept and its right edge is
                            // pinned to the newest data.
                            scroll = max - Axis.ScaleView.Size;
                            size = Axis.ScaleView.Size;
                        }
                        else
                        {
                            scroll = max - interval;
                        }
                    }
                    else
                    {
                        // Stopped or paused: position and size are taken from the current view, so
                        // a manual scroll or zoom stays as it is.
                        scroll = Axis.ScaleView.Position;
                        size = Axis.ScaleView.Size;
                    }

                    Axis.Minimum = min;
                    Axis.Maximum = max;
                    Axis.ScaleView.Size = size;
                    Axis.ScaleView.Scroll(scroll);
                    adjusted = true;
                }
            }

            if (!adjusted)
                base.AdjustXAxisToFixedSize(dataMin, dataMax);
        }

        /// <summary>
        /// Unhooks Tick before disposing the timer and nulls it, so a repeated Dispose skips this
        /// block; this happens for both values of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (timer1 != null)
            {
                timer1.Tick -= timer1_Tick;
                timer1.Dispose();
                timer1 = null;
            }
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
