/*
 * Hosts one wizard step at a time in a two-level split layout: an outer horizontal split with a
 * fixed bottom bar of buttons, and an inner split whose fixed top panel shows the step title and
 * whose lower panel holds the step's control. The buttons are bound to commands by id through
 * commandExtender. Setting Step docks the step control into the lower panel on the GUI thread.
 * DisplayError adds a reusable error panel to that same panel, and Clear empties it again.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.StepContainer;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.StepContainer
{
    public class WizardStepContainerNew : UserControl, DRAVEVIO.WizardEngine.Api.Steps.IWizardStepContainer, IComponentTextInitialization
    {
        /// <summary>
        /// Created once in the constructor and reused by every DisplayError call, so it only ever
        /// needs to be added to Panel2, not rebuilt.
        /// </summary>
        private readonly InformationPanel errorInformationPanel;
        private IDSLoggerManager loggerManager;

        public WizardStepContainerNew()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites the designer's default
            // English texts and tooltips with translated ones.
            this.InitializeComponentText();
            errorInformationPanel = new InformationPanel();
            errorInformationPanel.CreateHandle(LoggerManager);
            errorInformationPanel.Dock = DockStyle.Top;
            errorInformationPanel.Height = 50;
            errorInformationPanel.Image = Properties.Resources.ErrorBig;
        }

        public virtual string ApplyCommandText
        {
            // Write-only. A later InitializeComponentText call replaces this text with the
            // translated Apply text.
            set { ApplyButton.Text = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual ICommandRepository CommandRepository
        {
            // The designer leaves the repository null; the button-to-command ids set in
            // InitializeComponent are resolved against whatever repository is passed here.
            set { this.commandExtender.CommandRepository = value; }
        }

        public virtual IDSLoggerManager LoggerManager
        {
            get => this.loggerManager;
            set => this.loggerManager = value;
        }

        [System.ComponentModel.Browsable(false)]
        public virtual IWizardStep Step
        {
            set
            {
                // Null is rejected here, before InvokeOnGui, so SetStep can read step.Control and
                // step.TranslatedDisplayName without checks.
                new { value }.CheckNotNull();

                this.InvokeOnGui(() => SetStep(value));
            }
        }

        /// <summary>
        /// Clears this instance
        /// </summary>
        public virtual void Clear()
        {
            // Removes both the step control and the error panel. DisplayError's Contains check
            // then re-adds the panel on the next error.
            this.stepSplitContainer.Panel2.Controls.Clear();
            this.titleLabel.Text = string.Empty;
        }

        /// <summary>
        /// Displays the error.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        public virtual void DisplayError(string title, string message)
        {
            if (!this.stepSplitContainer.Panel2.Controls.Contains(errorInformationPanel))
            {
                this.stepSplitContainer.Panel2.Controls.Add(errorInformationPanel);
                // Sending it to the back of the z-order makes WinForms dock it first, so it takes
                // the top 50 pixels and a Fill-docked step control uses the rest.
                errorInformationPanel.SendToBack();
            }

            // Logging is optional; with no logger manager the error is still shown.
            if (this.LoggerManager != null)
                this.LoggerManager.LogImportantInfo("Message: " + message);

            errorInformationPanel.Text = message;

            if (this.LoggerManager != null)
                this.LoggerManager.LogImportantInfo("Display error: " + title);

            errorInformationPanel.Title = title;
        }

        /// <summary>
        /// Initializes the component texts.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Guards calls made after the control is gone, since the buttons and tooltip would no
            // longer be usable.
            if (this.IsDisposed)
                return;

            this.PreviousButton.Text = Translator.Translate("Button_Previous.Text");
            this.CancelButton.Text = Translator.Translate("Button_Cancel.Text");
            this.RedoButton.Text = Translator.Translate("Button_Undo.Text");
            this.NextButton.Text = Translator.Translate("Button_Next.Text");
            this.ApplyButton.Text = Translator.Translate("Button_Apply.Text");
            this.HelpButton.Text = Translator.Translate("Button_Help.Text");
            this.toolTip1.SetToolTip(this.bpAttachment, Translator.Translate("ToolTipAttachment.Text"));
            this.toolTip1.SetToolTip(this.HelpButton, Translator.Translate("ToolTipHelpButton.Text"));
            this.toolTip1.SetToolTip(this.ApplyButton, Translator.Translate("ToolTipApplyButton.Text"));
        }

        /// <summary>
        /// Earlier content of Panel2 is not removed here; only Clear removes it.
        /// </summary>
        private void SetStep(IWizardStep step)
        {
            this.stepSplitContainer.SuspendLayout();
            var control = step.Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                control.SuspendLayout();
                // Panel2 stays hidden while the control is added and laid out, so the step is not
                // drawn part-way through layout.
                this.stepSplitContainer.Panel2.Visible = false;
                this.stepSplitContainer.Panel2.Controls.Add(control);
            }

            this.titleLabel.Text = step.TranslatedDisplayName;

            if (control != null)
            {
                // ResumeLayout(false) followed by an explicit PerformLayout lays the control out
                // once, with its final Fill size.
                control.ResumeLayout(false);
                control.PerformLayout();
            }

            // Runs even when the step has no control, so Panel2 is shown again in every case.
            this.stepSplitContainer.Panel2.Visible = true;
            this.stepSplitContainer.ResumeLayout();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // components owns toolTip1, which was created with it. The child controls are
                // disposed through base.Dispose.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardStepContainerNew));
            PreviousButton = new DRAVEVIO.DriveStartup.Forms.Button();
            separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            ApplyButton = new DRAVEVIO.DriveStartup.Forms.Button();
            NextButton = new DRAVEVIO.DriveStartup.Forms.Button();
            RedoButton = new DRAVEVIO.DriveStartup.Forms.Button();
            SplitContainer = new System.Windows.Forms.SplitContainer();
            stepSplitContainer = new System.Windows.Forms.SplitContainer();
            titleLabel = new GradientLabel();
            HelpButton = new DRAVEVIO.DriveStartup.Forms.Button();
            iconPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            bpAttachment = new AttachmentButton();
            commentButton = new CommentButton();
            contextHelpButton = new HelpButton();
            CancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            commandExtender = new DRAVEVIO.DriveStartup.Commands.CommandExtender();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)SplitContainer).BeginInit();
            SplitContainer.Panel1.SuspendLayout();
            SplitContainer.Panel2.SuspendLayout();
            SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)stepSplitContainer).BeginInit();
            stepSplitContainer.Panel1.SuspendLayout();
            stepSplitContainer.SuspendLayout();
            iconPanel.SuspendLayout();
            SuspendLayout();
            // 
            // PreviousButton
            // 
            PreviousButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            PreviousButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            PreviousButton.Location = new System.Drawing.Point(173, 7);
            PreviousButton.Name = "PreviousButton";
            PreviousButton.Size = new System.Drawing.Size(73, 23);
            PreviousButton.TabIndex = 5;
            PreviousButton.Text = "Previous";
            PreviousButton.UseVisualStyleBackColor = true;
            // 
            // separatorPanel
            // 
            separatorPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            separatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            separatorPanel.Location = new System.Drawing.Point(0, 0);
            separatorPanel.Name = "separatorPanel";
            separatorPanel.Size = new System.Drawing.Size(662, 1);
            separatorPanel.TabIndex = 0;
            // 
            // ApplyButton
            // 
            ApplyButton.AccessibleName = "APPLY";
            ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            ApplyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            ApplyButton.Enabled = false;
            ApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ApplyButton.Location = new System.Drawing.Point(490, 7);
            ApplyButton.Name = "ApplyButton";
            ApplyButton.Size = new System.Drawing.Size(90, 23);
            ApplyButton.TabIndex = 3;
            ApplyButton.Text = "Apply";
            toolTip1.SetToolTip(ApplyButton, "ApplyButton tip");
            ApplyButton.UseVisualStyleBackColor = true;
            // 
            // NextButton
            // 
            NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            NextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            NextButton.Location = new System.Drawing.Point(410, 7);
            NextButton.Name = "NextButton";
            NextButton.Size = new System.Drawing.Size(73, 23);
            NextButton.TabIndex = 2;
            NextButton.Text = "Next";
            NextButton.UseVisualStyleBackColor = true;
            // 
            // RedoButton
            // 
            RedoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            RedoButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RedoButton.Location = new System.Drawing.Point(329, 7);
            RedoButton.Name = "RedoButton";
            RedoButton.Size = new System.Drawing.Size(73, 23);
            RedoButton.TabIndex = 1;
            RedoButton.Text = "Undo";
            RedoButton.UseVisualStyleBackColor = true;
            // 
            // SplitContainer
            // 
            SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            SplitContainer.IsSplitterFixed = true;
            SplitContainer.Location = new System.Drawing.Point(0, 0);
            SplitContainer.Name = "SplitContainer";
            SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitContainer.Panel1
            // 
            SplitContainer.Panel1.Controls.Add(stepSplitContainer);
            // 
            // SplitContainer.Panel2
            // 
            SplitContainer.Panel2.Controls.Add(HelpButton);
            SplitContainer.Panel2.Controls.Add(iconPanel);
            SplitContainer.Panel2.Controls.Add(PreviousButton);
            SplitContainer.Panel2.Controls.Add(separatorPanel);
            SplitContainer.Panel2.Controls.Add(ApplyButton);
            SplitContainer.Panel2.Controls.Add(NextButton);
            SplitContainer.Panel2.Controls.Add(RedoButton);
            SplitContainer.Panel2.Controls.Add(CancelButton);
            SplitContainer.Size = new System.Drawing.Size(662, 397);
            SplitContainer.SplitterDistance = 360;
            SplitContainer.TabIndex = 2;
            // 
            // stepSplitContainer
            // 
            stepSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            stepSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            stepSplitContainer.IsSplitterFixed = true;
            stepSplitContainer.Location = new System.Drawing.Point(0, 0);
            stepSplitContainer.Name = "stepSplitContainer";
            stepSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // stepSplitContainer.Panel1
            // 
            stepSplitContainer.Panel1.Controls.Add(titleLabel);
            stepSplitContainer.Size = new System.Drawing.Size(662, 360);
            stepSplitContainer.SplitterDistance = 26;
            stepSplitContainer.TabIndex = 1;
            // 
            // titleLabel
            // 
            titleLabel.ColorLeft = System.Drawing.Color.LightSteelBlue;
            titleLabel.ColorRight = System.Drawing.Color.RoyalBlue;
            titleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            titleLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            titleLabel.ForeColor = System.Drawing.Color.White;
            titleLabel.Location = new System.Drawing.Point(0, 0);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new System.Drawing.Size(662, 26);
            titleLabel.TabIndex = 0;
            titleLabel.Text = null;
            // 
            // HelpButton
            // 
            HelpButton.AccessibleName = "HELP";
            HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            HelpButton.Enabled = false;
            HelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            HelpButton.Location = new System.Drawing.Point(586, 7);
            HelpButton.Name = "HelpButton";
            HelpButton.Size = new System.Drawing.Size(73, 23);
            HelpButton.TabIndex = 6;
            HelpButton.Text = "HELP";
            toolTip1.SetToolTip(HelpButton, "HelpButton tip");
            HelpButton.UseVisualStyleBackColor = true;
            // 
            // iconPanel
            // 
            iconPanel.Controls.Add(bpAttachment);
            iconPanel.Controls.Add(commentButton);
            iconPanel.Controls.Add(contextHelpButton);
            iconPanel.Dock = System.Windows.Forms.DockStyle.Left;
            iconPanel.Location = new System.Drawing.Point(0, 1);
            iconPanel.Name = "iconPanel";
            iconPanel.Size = new System.Drawing.Size(135, 32);
            iconPanel.TabIndex = 0;
            // 
            // bpAttachment
            // 
            bpAttachment.BackColor = System.Drawing.Color.Transparent;
            bpAttachment.Enabled = false;
            bpAttachment.FlatAppearance.BorderSize = 0;
            bpAttachment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            bpAttachment.Image = (System.Drawing.Image)resources.GetObject("bpAttachment.Image");
            bpAttachment.Location = new System.Drawing.Point(89, 3);
            bpAttachment.Name = "bpAttachment";
            bpAttachment.Size = new System.Drawing.Size(34, 25);
            bpAttachment.TabIndex = 7;
            bpAttachment.UseVisualStyleBackColor = false;
            // 
            // commentButton
            // 
            commentButton.BackColor = System.Drawing.Color.Transparent;
            commentButton.Enabled = false;
            commentButton.FlatAppearance.BorderSize = 0;
            commentButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            commentButton.Image = DRAVEVIO.DriveStartup.Controls.Properties.Resources.CommentsControl;
            commentButton.Location = new System.Drawing.Point(43, 4);
            commentButton.Name = "commentButton";
            commentButton.Size = new System.Drawing.Size(34, 25);
            commentButton.TabIndex = 6;
            commentButton.UseVisualStyleBackColor = false;
            // 
            // contextHelpButton
            // 
            contextHelpButton.BackColor = System.Drawing.Color.Transparent;
            contextHelpButton.Location = new System.Drawing.Point(3, 4);
            contextHelpButton.Name = "contextHelpButton";
            contextHelpButton.Size = new System.Drawing.Size(34, 25);
            contextHelpButton.TabIndex = 4;
            // 
            // CancelButton
            // 
            CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CancelButton.Location = new System.Drawing.Point(251, 7);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new System.Drawing.Size(73, 23);
            CancelButton.TabIndex = 0;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            // 
            // commandExtender
            // 
            commandExtender.CommandRepository = null;
            commandExtender.CommandSource = typeof(DriveStartupCommands);
            // Previous is the navigation command WizardStepsBrowser.Connect adds; the others are the step commands.
            commandExtender.SetCommandId(PreviousButton, "Previous");
            commandExtender.SetCommandId(CancelButton, DriveStartupCommands.Cancel);
            commandExtender.SetCommandId(RedoButton, DriveStartupCommands.Reset);
            commandExtender.SetCommandId(NextButton, DriveStartupCommands.Save);
            commandExtender.SetCommandId(ApplyButton, DriveStartupCommands.SaveSetStep);
            commandExtender.SetCommandId(HelpButton, DriveStartupCommands.ShowStepInfo);
            // 
            // WizardStepContainerNew
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(SplitContainer);
            MinimumSize = new System.Drawing.Size(100, 200);
            Name = "WizardStepContainerNew";
            Size = new System.Drawing.Size(662, 397);
            KeyUp += WizardStepContainerNewKeyUp;
            SplitContainer.Panel1.ResumeLayout(false);
            SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SplitContainer).EndInit();
            SplitContainer.ResumeLayout(false);
            stepSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)stepSplitContainer).EndInit();
            stepSplitContainer.ResumeLayout(false);
            iconPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void WizardStepContainerNewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Button PreviousButton;
        private HelpButton contextHelpButton;
        private DRAVEVIO.DriveStartup.Forms.Panel separatorPanel;
        private DRAVEVIO.DriveStartup.Forms.Button ApplyButton;
        private DRAVEVIO.DriveStartup.Forms.Button NextButton;
        private DRAVEVIO.DriveStartup.Forms.Button RedoButton;
        /// <summary>
        /// Panel1 holds stepSplitContainer; the fixed Panel2 holds the button bar.
        /// </summary>
        private System.Windows.Forms.SplitContainer SplitContainer;
        /// <summary>
        /// Panel1 (fixed at 26 pixels) holds the title; Panel2 receives step controls and the error
        /// panel.
        /// </summary>
        private System.Windows.Forms.SplitContainer stepSplitContainer;
        private GradientLabel titleLabel;
        private DRAVEVIO.DriveStartup.Forms.Button CancelButton;
        private DRAVEVIO.DriveStartup.Commands.CommandExtender commandExtender;
        private DRAVEVIO.DriveStartup.Forms.Panel iconPanel;
        private CommentButton commentButton;
        private DRAVEVIO.DriveStartup.Forms.Button HelpButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private AttachmentButton bpAttachment;
        #endregion
    }
}
