using System.Linq;
using System.Windows.Forms;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;

namespace DRAVEVIO.DriveStartup.Modes.Production
{
    public class ProductionDriveStartupShell : DriveStartupShellBase
    {
        private System.ComponentModel.IContainer components = null;

        public ProductionDriveStartupShell(IWizardContext context,
            IDriveConnectivityService iDriveConnectivityService,
            IEventAggregator eventAggregator,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager,
            DriveStatusIndicator driveStatusIndicator)
            : base(context, iDriveConnectivityService, eventAggregator, configpkgLanguageService, configpkgLanguageChangedEvent,
                  configpkgLanguageSourceChangedEvent, applicationLanguageChangedEvent, loggerManager, driveStatusIndicator)
        {
            InitializeComponent();
            AddReportToolStripMenuItem();
            ShowOnlyReportAndAddPramters();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Text = "DRAVEVIO Drive Startup";
        }

        protected override void SetTitleBar()
        {
            var text = DRAVEVIO.DriveStartup.Utils.Branding.ProductName + " " + Translator.Translate("R_VERSION_LABEL");
            this.BeginInvokeOnGui(() => this.Text = text);
        }

        private void AddReportToolStripMenuItem()
        {
            this.fileToolStripMenuItem.DropDownItems.OfType<ToolStripItem>().ForEach(mi => mi.Visible = false);

            this.exitToolStripMenuItem.Visible = true;

            reportsToolStripMenuItem.Visible = false;

            var reportToolStripMenuItem = new ToolStripMenuItem(Translator.Translate("M_REPORTS"));

            this.CommandExtender.SetCommandId(reportToolStripMenuItem, DriveStartupCommands.ReportCustomizer);

            this.fileToolStripMenuItem.DropDownItems.Insert(this.fileToolStripMenuItem.DropDownItems.Count - 1, reportToolStripMenuItem);
        }

        /// <summary>
        /// Hides the new, open and download-all toolbar buttons.
        /// </summary>
        private void  ShowOnlyReportAndAddPramters() {
            newToolStripButton.Visible = false;
            openToolStripButton.Visible = false;
            downloadAllToolStripButton.Visible = false;
        }
    }
}
