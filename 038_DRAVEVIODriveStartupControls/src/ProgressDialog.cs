namespace DRAVEVIO.DriveStartup.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.Controls.Properties;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.WizardEngine;

    /// <summary>
    /// Progress modal dialog. Display only progress bar and informatino text.
    /// </summary>
    public class ProgressDialog : ScalableForm, IComponentTextInitialization
    {
        /// <summary>
        /// Background worker to run method concurent.
        /// </summary>
        private readonly BackgroundWorker backgroundWorker;

        /// <summary>
        /// Method set to dialog to execute.
        /// </summary>
        private Action action;

        /// <summary>
        /// Cancelable operation.
        /// </summary>
        private ICancelable cancelable;

        /// <summary>
        /// Values return method to dialog.
        /// </summary>
        private Func<object> functionForInvoking;

        /// <summary>
        /// Interface for listing of progress notification.
        /// </summary>
        private INotifyProgress progressNotyfier;

        /// <summary>
        /// Return value from method for dialog.
        /// </summary>
        private object returnValue;

        /// <summary>
        /// Stack trace of the caller showing the dialog.
        /// </summary>
        private StackTrace stackTrace;

        /// <summary>
        /// It is uncatched error in started async methdos.
        /// </summary>
        private Exception error;

        /// <summary>
        /// Container of the form components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Label with the current message.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.Label lblMessage;

        /// <summary>
        /// Label with the current percentage.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.Label lblProgress;

        /// <summary>
        /// White panel holding the controls.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.Panel whiteBackgroundPanel;

        /// <summary>
        /// Cancel button.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.Button btnCancel;

        /// <summary>
        /// Animated progress picture.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.PictureBox pbxProgress;

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        public ProgressDialog() : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProgressDialog class.
        /// </summary>
        /// <param name="cancelable">Indicate of progress is cancelable.</param>
        public ProgressDialog(bool cancelable)
        {
            this.backgroundWorker = new BackgroundWorker
                                        {
                                        };
            this.backgroundWorker.DoWork += this.backgroundWorker_DoWork;
            this.backgroundWorker.RunWorkerCompleted += this.backgroundWorker_RunWorkerCompleted;

            this.InitializeComponent();
            this.InitializeComponentText();

            this.btnCancel.Visible = cancelable;
        }

        /// <summary>
        /// Gets the Error.
        /// </summary>
        public virtual Exception Error
        {
            get
            {
                return this.error;
            }

            private set
            {
                this.error = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether indicate if error is occrued.
        /// </summary>
        public virtual bool ErrorOccured
        {
            get
            {
                return this.Error != null;
            }
        }

        /// <summary>
        /// Gets or sets current displayed stat.e
        /// </summary>
        public virtual string State
        {
            get
            {
                return this.lblMessage.Text;
            }

            set
            {
                this.lblMessage.Text = value;
            }
        }

        /// <summary>
        /// Initialize text for comonents in form.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Text initialization may be called again later; once the form is disposed its
            // controls may no longer be touched.
            if (this.IsDisposed)
            {
                return;
            }

            this.btnCancel.Text = Translator.Translate("id101");
        }

        /// <summary>
        /// Event called when progress is changesd.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Progress argument.</param>
        public virtual void ProgressChanged(object sender, ProgressEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Progress events arrive on the worker thread; the call is posted to the UI thread
                // and re-enters this method there, so the labels are only touched by the thread
                // that owns them.
                this.BeginInvoke(new Action(() => this.ProgressChanged(sender, e)));
                return;
            }

            // progressNotyfier is read after the hop to the UI thread; OnClosed clears it, so a
            // progress event queued just before closing may find it null.
            if (this.progressNotyfier.SupportPrecentage)
            {
                this.ReportProgress(e.Precentage, e.Message);
            }
            else
            {
                this.ReportProgress(e.Message);
            }
        }

        /// <summary>
        /// Set current dislaying status.
        /// </summary>
        /// <param name="state">Status.</param>
        public virtual void ReportProgress(string state)
        {
            this.State = state;
            // Without percentage support the percentage label is blanked so an old value is not
            // left showing.
            this.lblProgress.Text = string.Empty;
        }

        /// <summary>
        /// Set current dislaying status.
        /// </summary>
        /// <param name="percentProgress">Percent of progress.</param>
        /// <param name="state">Status.</param>
        public virtual void ReportProgress(int percentProgress, string state)
        {
            this.State = state;
            // The translated text is a format string that receives the percentage as argument {0}.
            this.lblProgress.Text = string.Format(Translator.Translate("id1137"), percentProgress);
        }

        /// <summary>
        /// Asynchronously called method.
        /// </summary>
        /// <param name="a">Method called.</param>
        public virtual void ShowDialog(Action a)
        {
            this.action = a;

            // The caller's stack is captured on the UI thread before the modal loop starts, while
            // the call that showed the dialog is still on it.
            this.stackTrace = new StackTrace();

            this.ShowDialog();
        }

        /// <summary>
        /// Asynchronously called method and return value.
        /// </summary>
        /// <typeparam name="T">Return type.</typeparam>
        /// <param name="func">Method called.</param>
        /// <returns>Return value of the method.</returns>
        public virtual T ShowDialog<T>(Func<T> func)
        {
            // The typed function is wrapped so the worker can store its result as object without
            // knowing T.
            this.functionForInvoking = () => func();

            this.stackTrace = new StackTrace();

            this.ShowDialog();

            // A null result, from a function returning null or from a failed run, comes back as
            // default(T); for a value type T that is zero or false, not a distinguishable failure.
            // Callers should check ErrorOccured first.
            if (this.returnValue == null)
            {
                return default(T);
            }
            else
            {
                // The boxed result is cast back to T here; the lambda that stored it returned a T,
                // so the cast matches the type passed in.
                return (T)this.returnValue;
            }
        }

        /// <summary>
        /// Asynchronously called method and return value, with progress notification.
        /// </summary>
        public virtual T ShowDialog<T>(Func<T> func, INotifyProgress progressNotyfier)
        {
            var result = default(T);
            this.ShowDialog(() => { result = func(); }, progressNotyfier);
            return result;
        }

        /// <summary>
        /// Show dialog with supporting progrees notification.
        /// </summary>
        /// <param name="a">Method be called.</param>
        public virtual void ShowDialog(Action<ProgressNotyfier> a)
        {
            var notyfier = new ProgressNotyfier();
            // The same notifier is handed to the operation and subscribed to, so the progress the
            // operation reports is shown in this dialog.
            this.ShowDialog(() => a.Invoke(notyfier), notyfier);
        }

        /// <summary>
        /// Asynchronously called method.
        /// </summary>
        /// <param name="action">Method called.</param>
        /// <param name="progressNotyfier">Notyfier about state of method progress.</param>
        public virtual void ShowDialog(Action action, INotifyProgress progressNotyfier)
        {
            // The previous notifier is unhooked first so an old operation can no longer write into
            // this dialog.
            if (this.progressNotyfier != null)
            {
                this.progressNotyfier.ProgressChanged -= this.ProgressChanged;
            }

            this.progressNotyfier = progressNotyfier;

            if (progressNotyfier != null)
            {
                // Removing before adding keeps a single subscription when the same notifier is
                // passed again, so each progress event updates the labels once.
                this.progressNotyfier.ProgressChanged -= this.ProgressChanged;
                this.progressNotyfier.ProgressChanged += this.ProgressChanged;
            }

            this.cancelable = progressNotyfier as ICancelable;

            if (this.cancelable != null)
            {
                // The flag is reset because a notifier that was cancelled in an earlier run would
                // otherwise make the new operation stop at once.
                this.cancelable.Cancel = false;
            }

            // This overrides the visibility chosen in the constructor: the button shows only when
            // the notifier can actually be cancelled.
            this.btnCancel.Visible = this.cancelable != null;

            this.ShowDialog(action);
        }

        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">sating if managed resoucres must be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached even when disposing is false, so neither the notifier nor the
            // worker keeps calling into a disposed form.
            if (this.progressNotyfier != null)
            {
                this.progressNotyfier.ProgressChanged -= this.ProgressChanged;
            }

            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.RunWorkerCompleted -= this.backgroundWorker_RunWorkerCompleted;
                this.backgroundWorker.DoWork -= this.backgroundWorker_DoWork;
            }

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when form is closed.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // The delegates are dropped on close so a later OnShown of a reused dialog does not
            // run the previous operation again.
            this.action = null;
            this.functionForInvoking = null;

            if (this.progressNotyfier != null)
            {
                this.progressNotyfier.ProgressChanged -= this.ProgressChanged;
                this.progressNotyfier = null;
            }
        }

        /// <summary>
        /// An event that client use to be notified when the form is first shown.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected override void OnShown(EventArgs e)
        {
            // Error is cleared on every show so a failure from an earlier run of a reused dialog
            // is not reported again.
            this.Error = null;
            base.OnShown(e);

            if (this.action != null || this.functionForInvoking != null)
            {
                // The work starts only after the form is shown, so completion cannot call Close
                // before the modal loop is running. With nothing to run the dialog stays open
                // until closed from outside.
                this.backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Called to handler click on button cancel.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            // Cancelling only sets a flag; the operation has to check it and stop on its own, and
            // the dialog stays open until it does.
            this.State = Translator.Translate("id4134");

            if (this.cancelable != null)
            {
                this.cancelable.Cancel = true;
            }
        }

        /// <summary>
        /// Background worker performing method.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // When both an action and a function are set, both run, the action first, on the
            // worker thread.
            if (this.action != null)
            {
                this.action.Invoke();
            }

            if (this.functionForInvoking != null)
            {
                // The result is written on the worker thread and read by ShowDialog<T> only after
                // the dialog has closed.
                this.returnValue = this.functionForInvoking();
            }
        }

        /// <summary>
        /// Called when run async method.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.lblMessage.Text = string.Empty;
            this.lblProgress.Text = string.Empty;
            // Exceptions thrown by the operation are caught by BackgroundWorker and handed over
            // here instead of being rethrown; the caller learns of them only through Error after
            // ShowDialog returns.
            this.Error = e.Error;
            // Closing ends the modal loop, so ShowDialog returns to the caller only after the
            // worker has finished.
            this.Close();
        }

        /// <summary>
        /// Creates and lays out the controls of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new DRAVEVIO.DriveStartup.Forms.Label();
            this.whiteBackgroundPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.lblProgress = new DRAVEVIO.DriveStartup.Forms.Label();
            this.btnCancel = new DRAVEVIO.DriveStartup.Forms.Button();
            this.pbxProgress = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.whiteBackgroundPanel.SuspendLayout();
            ((ISupportInitialize)this.pbxProgress).BeginInit();
            this.SuspendLayout();

            // lblMessage
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Location = new Point(100, 31);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(286, 21);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;

            // whiteBackgroundPanel
            this.whiteBackgroundPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.whiteBackgroundPanel.BackColor = Color.White;
            this.whiteBackgroundPanel.Controls.Add(this.lblProgress);
            this.whiteBackgroundPanel.Controls.Add(this.btnCancel);
            this.whiteBackgroundPanel.Controls.Add(this.lblMessage);
            this.whiteBackgroundPanel.Controls.Add(this.pbxProgress);
            this.whiteBackgroundPanel.Location = new Point(2, 2);
            this.whiteBackgroundPanel.Name = "whiteBackgroundPanel";
            this.whiteBackgroundPanel.Size = new Size(411, 99);
            this.whiteBackgroundPanel.TabIndex = 2;

            // lblProgress
            this.lblProgress.Location = new Point(100, 55);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(223, 25);
            this.lblProgress.TabIndex = 3;

            // btnCancel
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.ForeColor = SystemColors.Desktop;
            this.btnCancel.Location = new Point(329, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.BtnCancelClick;

            // pbxProgress
            this.pbxProgress.Image = Resources.ProgressBig;
            this.pbxProgress.Location = new Point(24, 31);
            this.pbxProgress.Name = "pbxProgress";
            this.pbxProgress.Size = new Size(70, 34);
            this.pbxProgress.TabIndex = 0;
            this.pbxProgress.TabStop = false;

            // ProgressDialog
            this.BackColor = Color.CornflowerBlue;
            this.ClientSize = new Size(415, 103);
            this.Controls.Add(this.whiteBackgroundPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ProgressDialog";
            this.whiteBackgroundPanel.ResumeLayout(false);
            ((ISupportInitialize)this.pbxProgress).EndInit();
            this.ResumeLayout(false);
        }
    }
}
