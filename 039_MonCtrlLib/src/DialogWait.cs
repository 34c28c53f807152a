/*
 * Shows a wait window that runs a caller's delegate on a worker thread and keeps its own message
 * loop turning until that thread ends. The worker reports through the Progress and InfoMessage
 * properties, and ShowModeless polls them into the progress bar and the label. Each property sits
 * behind its own static Mutex, so the locks are shared by every DialogWait in the process. When
 * AbortPossible is set, the Abort button asks for confirmation through the injected message
 * service, aborts the worker and sets Aborted. Running is true from just before the worker starts
 * until the window hides after it ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;
using Control = System.Windows.Forms.Control;
using Application = System.Windows.Forms.Application;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using FontStyle = System.Drawing.FontStyle;

namespace MonCtrlLib
{
    internal class DialogWait : Form, IDialogWait, IDlgWait
    {
        /// <summary>
        /// One lock per property, each taken and released within a single getter or setter call, so
        /// the thread that acquires the Mutex is always the one that releases it.
        /// </summary>
        private static readonly Mutex abortMutex = new Mutex();
        private static readonly Mutex abortPossibleMutex = new Mutex();

        private static readonly Mutex infoMessageMutex = new Mutex();

        private static readonly Mutex progressMutex = new Mutex();
        private static readonly Mutex runningMutex = new Mutex();

        private readonly IMessageWindowService _confirmMessageService;
        private bool _abort;

        private bool _abortPossible;

        private string _infoMessage;

        private int _progress;
        private bool _running;
        private Thread _Thread;

        private IContainer components;

        private Label labelInfoText;

        private Button buttonAbort;

        private ProgressBar progressBarWait;

        private Panel panelAbort;
        /// <summary>
        /// Sets the backing fields of Progress and InfoMessage before InitializeComponent, which
        /// works because those setters touch no controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal DialogWait(IMessageWindowService messageWindowService)
        {
            _confirmMessageService = messageWindowService;
            Progress = 0;
            InfoMessage = null;
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Left = 100;
            Top = 100;
            // Assigned to the field rather than through AbortPossible, because that setter also
            // toggles buttonAbort; the button is hidden explicitly on the next line.
            _abortPossible = false;

            buttonAbort.Visible = false;

            progressBarWait.Minimum = 0;
            // The 0–100 range is what ShowModeless clamps worker progress to.
            progressBarWait.Maximum = 100;

            // Overrides the Left/Top of 100 set just above.
            CenterToScreen();
            Aborted = false;
            Running = false;
        }

        public bool Aborted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                abortMutex.WaitOne();
                var retVal = _abort;
                abortMutex.ReleaseMutex();
                return retVal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                abortMutex.WaitOne();
                _abort = value;
                abortMutex.ReleaseMutex();
            }
        }

        public bool AbortPossible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                abortPossibleMutex.WaitOne();
                var retVal = _abortPossible;
                abortPossibleMutex.ReleaseMutex();
                return retVal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                abortPossibleMutex.WaitOne();
                _abortPossible = value;
                // The button's visibility follows the flag inside the same lock, so a caller
                // enables aborting just by setting this property.
                buttonAbort.Visible = _abortPossible;
                abortPossibleMutex.ReleaseMutex();
            }
        }

        /// <summary>The text shown while waiting (IDlgWait's form of InfoMessage)</summary>
        public void SetWaitText(string text) => InfoMessage = text;

        public string InfoMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                infoMessageMutex.WaitOne();
                var retVal = _infoMessage;
                infoMessageMutex.ReleaseMutex();
                return retVal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                infoMessageMutex.WaitOne();
                _infoMessage = value;
                infoMessageMutex.ReleaseMutex();
            }
        }

        public int Progress
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                progressMutex.WaitOne();
                var retVal = _progress;
                progressMutex.ReleaseMutex();
                return retVal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The try/finally releases the mutex even if the assignment is interrupted, unlike
                // the other setters.
                progressMutex.WaitOne();
                try
                {
                    _progress = value;
                }
                finally
                {
                    progressMutex.ReleaseMutex();
                }
            }
        }

        public bool Running
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                runningMutex.WaitOne();
                var retVal = _running;
                runningMutex.ReleaseMutex();
                return retVal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                runningMutex.WaitOne();
                _running = value;
                runningMutex.ReleaseMutex();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        DialogResult IDialogWait.ShowDialog()
        {
            return ShowDialog();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        void IDialogWait.Show()
        {
            Show();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        void IDialogWait.Hide()
        {
            Hide();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        void IDialogWait.Close()
        {
            Close();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void ShowModeless(ThreadStart tsDelegate)
        {
            // Set before the worker starts, so a caller polling Running never sees false while the
            // delegate is running.
            Running = true;
            _Thread = new Thread(tsDelegate);
            _Thread.Start();
            Show();
            Aborted = false;
            // Resets state left by an earlier run of the same instance.
            progressBarWait.Value = 0;

            DateTime dateTimeReady = DateTime.Now;
            // Captures the start second; the bar is left untouched while the clock's current
            // second equals it. For a start at hh:mm:05.3, the bar first moves at :06.
            var second = dateTimeReady.Second;

            // Blocks the caller until the worker ends, either by finishing or by being aborted
            // from the Abort button.
            while (_Thread.IsAlive)
            {
                NativeMethods.SwitchToThread();

                // A null message keeps whatever text the label already shows.
                if (InfoMessage != null)
                    labelInfoText.Text = InfoMessage;

                // Pumps pending window messages, so the form paints and buttonAbort_Click can run
                // on this thread during the loop.
                Application.DoEvents();

                dateTimeReady = DateTime.Now;
                if (second == dateTimeReady.Second)
                    continue;

                // Read once so the compared value and the value assigned come from the same locked
                // read. Values are clamped to the bar range, e.g. 150 shows as 100 and -5 as 0.
                var progress = Progress;
                if (progress < progressBarWait.Minimum)
                    progressBarWait.Value = progressBarWait.Minimum;
                else if (progress <= progressBarWait.Maximum)
                    progressBarWait.Value = progress;
                else
                    progressBarWait.Value = progressBarWait.Maximum;
            }

            Hide();
            // Cleared only after Hide, so Running stays true until the window is gone.
            Running = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void buttonAbort_Click(object sender, EventArgs e)
        {
            // Ignores clicks before ShowModeless has created a worker, or after it has ended.
            if (_Thread == null || !_Thread.IsAlive)
                return;

            // The dialog call blocks until the user answers; the answer is read afterwards from
            // the service's Result property.
            _confirmMessageService.ShowDialog(DialogType.Question, new DialogConfiguration(MonitorControl.GetLangString("Abort"),
                      MonitorControl.GetLangString("Do you really want to abort the operation?"), 
                      MessageWindowServiceIds.GeneralMessageWindowSid, 
                      MessageBoxButton.YesNo));

            if (_confirmMessageService.Result == MessageBoxResult.Yes)
            {
                // Once the worker thread ends, the loop in ShowModeless exits, hides the window
                // again and clears Running. The caller then sees Aborted as true.
                _Thread.Abort();
                Hide();
                Aborted = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DialogWait_Load(object sender, EventArgs e)
        {
            // Shows a message set before the first display; ShowModeless only copies messages
            // while its loop is running.
            if (InfoMessage != null) 
                labelInfoText.Text = InfoMessage;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when one exists, then lets Form dispose its
            // controls.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a continuous progress bar at the top, the centred info label beneath
        /// it, and a light gray panel along the bottom holding the initially hidden Abort button.
        /// With no control box the user cannot close the window except through Abort, and TopMost
        /// keeps it above other windows. The label's placeholder text is replaced at Load when
        /// InfoMessage is set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            labelInfoText = new Label();
            buttonAbort = new Button();
            progressBarWait = new ProgressBar();
            panelAbort = new Panel();

            panelAbort.SuspendLayout();
            SuspendLayout();

            // labelInfoText
            labelInfoText.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            labelInfoText.Text = "info todo";
            labelInfoText.TextAlign = ContentAlignment.MiddleCenter;
            labelInfoText.Location = new Point(12, 47);
            labelInfoText.Margin = new Padding(4, 0, 4, 0);
            labelInfoText.Name = "labelInfoText";
            labelInfoText.Size = new Size(281, 64);
            labelInfoText.TabIndex = 0;
            labelInfoText.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            // progressBarWait
            progressBarWait.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            progressBarWait.Location = new Point(12, 10);
            progressBarWait.Margin = new Padding(4);
            progressBarWait.Name = "progressBarWait";
            progressBarWait.Size = new Size(281, 28);
            progressBarWait.Style = ProgressBarStyle.Continuous;
            progressBarWait.TabIndex = 2;
            progressBarWait.ForeColor = Color.LawnGreen;

            // buttonAbort
            buttonAbort.Margin = new Padding(4);
            buttonAbort.Location = new Point(92, 12);
            buttonAbort.Name = "buttonAbort";
            buttonAbort.Size = new Size(115, 28);
            buttonAbort.TabIndex = 1;
            buttonAbort.Text = "Abort";
            buttonAbort.UseVisualStyleBackColor = true;
            buttonAbort.Click += new EventHandler(buttonAbort_Click);

            // panelAbort
            panelAbort.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            panelAbort.Controls.Add(buttonAbort);
            panelAbort.Location = new Point(0, 116);
            panelAbort.Name = "PanelAbort";
            panelAbort.Size = new Size(304, 50);
            panelAbort.TabIndex = 3;
            panelAbort.BackColor = Color.LightGray;

            // DialogWait
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(304, 167);
            Controls.Add(panelAbort);
            Controls.Add(progressBarWait);
            Controls.Add(labelInfoText);
            ControlBox = false;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogWait";
            Text = "Please wait...";
            TopMost = true;
            Load += new EventHandler(DialogWait_Load);
            panelAbort.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
