/*
 * Shows a borderless dialog with one status icon, a message and a row of buttons built from
 * DialogOption objects. Assigning Options rebuilds the buttons, and clicking one stores its option
 * in Result and copies its DialogResult to the form, which ends ShowDialog unless that value is
 * None. The help icon opens HelpLink through whatever IHelpService has been assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Forms;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class DialogBase : ScalableForm
    {
        private DialogOption _result;
        private IHelpService _helpService;
        
        private string _helpLink;

        private IContainer components;
        protected Label lblMessage;
        protected PictureBox pbxProgress;
        private Panel messagePanel;
        private FlowLayoutPanel osloControlPanel;
        protected TableLayoutPanel tableLayoutPanel;
        private PictureBox helpPictureBox;
        private SplitContainer splitContainer;

        public DialogBase()
        {
            InitializeComponent();
            // The image can only be set once InitializeComponent has created the picture box.
            this.helpPictureBox.Image = Properties.Resources.HelpEnabled;
        }

        /// <summary>
        /// All four Show methods share one icon and one label, so the most recent call replaces the
        /// earlier state.
        /// </summary>
        public virtual void ShowProgress(string message)
        {
            pbxProgress.Image = Properties.Resources.ProgressBig;
            lblMessage.Text = message;
        }

        public virtual void ShowError(string message)
        {
            pbxProgress.Image = Properties.Resources.ErrorBig;
            lblMessage.Text = message;
        }

        public virtual void ShowWarning(string message)
        {
            pbxProgress.Image = Properties.Resources.WarningBig;
            lblMessage.Text = message;
        }

        public virtual void ShowInformation(string message)
        {
            pbxProgress.Image = Properties.Resources.InformationBig;
            lblMessage.Text = message;
        }

        public virtual DialogOption Result {
            get { return _result; }
            private set { _result = value; }
        }

        public virtual DialogOption[] Options
        {
            set
            {
                // Handlers are detached before Clear so the removed buttons no longer call
                // btn_Click.
                osloControlPanel.Controls.OfType<System.Windows.Forms.Button>().ForEach(c => c.Click -= btn_Click);
                osloControlPanel.Controls.Clear();
                int max = 0;
                // The panel flows RightToLeft, so adding in reverse keeps array order on screen:
                // for [A, B, C], C is added first and sits rightmost, and A ends up leftmost.
                foreach (DialogOption option in Enumerable.Reverse(value))
                {
                    Button btn = new Button();
                    btn.Text = option.DisplayString;
                    btn.Click += new EventHandler(btn_Click);
                    btn.Tag = option;
                    btn.DialogResult = option.DialogResult;
                    btn.AutoSize = false;
                    osloControlPanel.Controls.Add(btn);
                }
                // Max and Last need at least one button, so an empty array throws
                // InvalidOperationException here; a null array fails earlier in Reverse.
                max = osloControlPanel.Controls.OfType<System.Windows.Forms.Button>().Max(c => c.Height);
                osloControlPanel.Controls.OfType<System.Windows.Forms.Button>().ForEach(c => c.Height = max);
                // The strip is sized to the tallest button plus a small margin, e.g. buttons 23
                // high give a strip 27 high.
                splitContainer.Height = max + 4;
                // The last control added is the first option, so that option gets focus.
                osloControlPanel.Controls.OfType<System.Windows.Forms.Button>().Last().Focus();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The focus from Options is applied again once the form is visible; LastOrDefault
            // allows a dialog with no buttons.
            System.Windows.Forms.Button btnFocus = osloControlPanel.Controls.OfType<System.Windows.Forms.Button>().LastOrDefault();
            if (btnFocus != null)
            {
                btnFocus.Focus();
            }
        }

        public virtual IHelpService HelpService
        {
            get { return _helpService; }
            set { _helpService = value; }
        }
        
        public virtual bool HelpEnabled
        {
            get { return helpPictureBox.Visible; }
            set { helpPictureBox.Visible = value; }
        }

        public virtual string HelpLink
        {
            get { return _helpLink; }
            set { _helpLink = value; }
        }

        void btn_Click(object sender, EventArgs e)
        {
            // A button whose Tag is not a DialogOption leaves Result and DialogResult unchanged.
            DialogOption res = ((System.Windows.Forms.Button)sender).Tag as DialogOption;
            if (res == null)
            {
                return;
            }
            Result = res;
            DialogResult = res.DialogResult;
        }

        private void helpPictureBox_Click(object sender, EventArgs e)
        {
            // Clicking the help icon does nothing until HelpService has been assigned.
            if (HelpService == null)
            {
                return;
            }
            HelpService.DisplayManual(HelpLink, null);
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when called from Dispose rather than from a
            // finalizer.
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.pbxProgress = new PictureBox();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.splitContainer = new SplitContainer();
            this.helpPictureBox = new PictureBox();
            this.osloControlPanel = new FlowLayoutPanel();
            this.messagePanel = new Panel();
            ((ISupportInitialize)(this.pbxProgress)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((ISupportInitialize)(this.helpPictureBox)).BeginInit();
            this.messagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(83, 23);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(320, 49);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbxProgress
            // 
            this.pbxProgress.Location = new Point(7, 23);
            this.pbxProgress.Name = "pbxProgress";
            this.pbxProgress.Size = new Size(70, 34);
            this.pbxProgress.TabIndex = 4;
            this.pbxProgress.TabStop = false;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = Color.White;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.splitContainer, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.messagePanel, 0, 0);
            this.tableLayoutPanel.Location = new Point(2, 2);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new Size(418, 403);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Location = new Point(3, 353);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.helpPictureBox);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.osloControlPanel);
            this.splitContainer.Size = new Size(412, 47);
            this.splitContainer.SplitterDistance = 43;
            this.splitContainer.TabIndex = 1;
            // 
            // helpPictureBox
            // 
            this.helpPictureBox.BackColor = Color.White;
            this.helpPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.helpPictureBox.Location = new Point(0, 0);
            this.helpPictureBox.Name = "helpPictureBox";
            this.helpPictureBox.Size = new Size(43, 40);
            this.helpPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.helpPictureBox.TabIndex = 7;
            this.helpPictureBox.TabStop = false;
            this.helpPictureBox.Click += new EventHandler(this.helpPictureBox_Click);
            // 
            // osloControlPanel
            // 
            this.osloControlPanel.AutoSize = true;
            this.osloControlPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.osloControlPanel.Location = new Point(0, 0);
            this.osloControlPanel.Name = "osloControlPanel";
            this.osloControlPanel.Size = new Size(365, 40);
            this.osloControlPanel.TabIndex = 0;
            // 
            // messagePanel
            // 
            this.messagePanel.Controls.Add(this.lblMessage);
            this.messagePanel.Controls.Add(this.pbxProgress);
            this.messagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messagePanel.Location = new Point(3, 3);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new Size(412, 84);
            this.messagePanel.TabIndex = 0;
            // 
            // DialogBase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.CornflowerBlue;
            this.ClientSize = new Size(422, 407);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DialogBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DialogBase";
            ((ISupportInitialize)(this.pbxProgress)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.helpPictureBox)).EndInit();
            this.messagePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
