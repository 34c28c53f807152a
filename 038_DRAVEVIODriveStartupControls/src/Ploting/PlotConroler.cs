/*
 * Provides a strip of start, pause, stop and comments buttons that forwards each click as a public
 * event and sets which buttons are enabled from the owner view's monitoring notifications. Pause
 * toggles IsPaused and enables start only while paused, and start clears that flag. Owner
 * notifications are marshalled to the GUI thread and switch the buttons between the running and
 * stopped layouts, except those flagged FakeMonitoringPause.
 */
using System;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class PlotConroler : UserControl
    {
        public PlotConroler()
        {
            InitializeComponent();
            // Pause and stop stay disabled until the owner reports that monitoring has started.
            pauseButton.Enabled = false;
            stopButton.Enabled = false;
        }

        private bool isPaused;

        public virtual event EventHandler CommentsClick;

        public virtual event EventHandler PauseClick;

        public virtual event EventHandler StartClick;

        public virtual event EventHandler StopClick;

        public virtual bool IsPaused { get { return isPaused; } private set { isPaused = value; } }

        public virtual bool StartButtonEnabled
        {
            get { return startButton.Enabled; }
            set
            {
                // The setter may be called off the GUI thread, so it marshals through InvokeOnGui
                // when required.
                if (startButton.InvokeRequired)
                {
                    startButton.InvokeOnGui(button => startButton.Enabled = value);
                }
                else
                {
                    startButton.Enabled = value;
                }
            }
        }

        public virtual bool StartButtonVisible
        {
            get { return startButton.Visible; }
            set { startButton.Visible = value; }
        }

        internal virtual IPlotWithMonitoringView Owner
        {
            set
            {
                // Handlers are only added here, so each assignment subscribes again.
                value.MonitoringStarted += Owner_MonitoringStarted;
                value.MonitoringStoped += Owner_MonitoringStoped;
            }
        }

        private void CommentsButton_Click(object sender, EventArgs e) => OnCommentsClick(e);

        /// <summary>
        /// IsPaused is toggled before the event is raised, so handlers see the new state. The first
        /// click sets it true and enables start for resuming, and a second click clears it and
        /// disables start.
        /// </summary>
        private void PauseButton_Click(object sender, EventArgs e) { IsPaused = !IsPaused; OnPauseClick(e); startButton.Enabled = IsPaused; }

        /// <summary>
        /// Handlers run before the pause flag is cleared, so they can still read IsPaused as true
        /// and tell a resume from a fresh start.
        /// </summary>
        private void StartButton_Click(object sender, EventArgs e) { OnStartClick(e); if (IsPaused) { IsPaused = false; startButton.Enabled = false; } }

        private void StopButton_Click(object sender, EventArgs e) => OnStopClick(e);

        private void OnCommentsClick(EventArgs e) => CommentsClick.Raise(this, e);

        private void OnPauseClick(EventArgs e) => PauseClick.Raise(this, e);

        private void OnStartClick(EventArgs e) => StartClick.Raise(this, e);

        private void OnStopClick(EventArgs e) => StopClick.Raise(this, e);

        private void Owner_MonitoringStarted(object sender, MonitoringEventArgs e)
        {
            // Notifications flagged FakeMonitoringPause leave the buttons as they are.
            if (e.FakeMonitoringPause) return;
            this.BeginInvokeOnGui(() => { stopButton.Enabled = true; pauseButton.Enabled = true; startButton.Enabled = false;});
        }

        private void Owner_MonitoringStoped(object sender, MonitoringEventArgs e)
        {
            if (e.FakeMonitoringPause) return;
            // Stopping also clears the pause flag, so the next start begins unpaused.
            this.BeginInvokeOnGui(() => { stopButton.Enabled = false; pauseButton.Enabled = false; startButton.Enabled = true; IsPaused = false; });
        }
    }
}
