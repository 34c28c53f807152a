/*
 * Shows a help icon that is active only when a help service exists and is enabled and the current
 * wizard step has a manual page. Connect resolves the services, subscribes to step changes and
 * runs the check once; each step change repeats it, swapping the image and enabled state. A click
 * asks the help service for help on the current step.
 */
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class HelpButton : UserControl, IWizardConnectable
    {
        private INavigationService navigationService;

        private IHelpService helpService;

        private IContainer components;

        private DRAVEVIO.DriveStartup.Forms.PictureBox helpIcon;

        public HelpButton()
        {
            InitializeComponent();
        }

        public virtual void Connect(IWizardContext context)
        {
            // OnStepChanged reads navigationService without a null check, so Connect must run
            // before the control is used.
            navigationService = context.Resolve<INavigationService>();
            navigationService.StepChanged += OnStepChanged;
            // Help is optional here: helpService may be null afterwards, and both handlers check
            // for that.
            context.TryResolve<IHelpService>(out helpService);
            // Sets the icon for the step already shown, since no StepChanged event has fired yet.
            OnStepChanged(null, EventArgs.Empty);
        }

        public virtual void Disconnect()
        {
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            if (helpService != null
                && helpService.IsEnabled
                && navigationService.CurrentStep != null
                && navigationService.CurrentStep.ManualPage > -1)
            {
                EnableIcon();
            }
            else
            {
                DisableIcon();
            }
        }

        private void OnHelpIconClick(object sender, EventArgs e)
        {
            // This guard keeps a click on a disabled control from showing help.
            if (Enabled && helpService != null)
            {
                helpService.DisplayContextualHelp(navigationService.CurrentStep);
            }
        }

        private void DisableIcon()
        {
            Enabled = false;
            helpIcon.Enabled = false;
            helpIcon.Image = DRAVEVIO.DriveStartup.Controls.Properties.Resources.HelpDisabled;
        }

        private void EnableIcon()
        {
            Enabled = true;
            helpIcon.Enabled = true;
            helpIcon.Image = DRAVEVIO.DriveStartup.Controls.Properties.Resources.HelpEnabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            helpIcon = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            ((ISupportInitialize)helpIcon).BeginInit();
            SuspendLayout();
            helpIcon.Cursor = Cursors.Hand;
            helpIcon.Dock = DockStyle.Fill;
            helpIcon.Location = new Point(0, 0);
            helpIcon.Name = "helpIcon";
            helpIcon.Size = new Size(26, 26);
            helpIcon.TabIndex = 0;
            helpIcon.TabStop = false;
            helpIcon.Click += OnHelpIconClick;
            Controls.Add(helpIcon);
            Name = "helpButton";
            Size = new Size(26, 26);
            ((ISupportInitialize)helpIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
