/*
 * Shell for commissioning mode, built on a shared base that receives the connectivity, language,
 * logging and drive-status dependencies. It reacts to project events on the UI thread. Loading
 * stores the project, refreshes the title bar and rebuilds the recent-projects menu. Unloading
 * clears the project and refreshes the title.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Modes.Commissioning
{
    public class CommissioningDriveStartupShell : DriveStartupShellBase
    {
        private readonly IWizardContext context;

        private readonly IRecentlyUsedService<ProjectInfo> recentlyUsedService;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The title follows the loaded project, and the recent-projects menu is rebuilt each time
        /// a project is loaded.
        /// </summary>
        public CommissioningDriveStartupShell(IRecentlyUsedService<ProjectInfo> recentlyUsedService, IWizardContext context,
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
            this.context = context;
            this.recentlyUsedService = recentlyUsedService;
            InitializeComponent();

            // These are two separate subscriptions to the same event, and both set
            // CurrentProjectInfo to the same value. UIThread dispatch lets them update form
            // controls directly.
            eventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(LoadProject, ThreadOption.UIThread);
            eventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(OnProjectLoadedEvent, ThreadOption.UIThread);
            eventAggregator.GetEvent<ProjectUnloadedEvent>().Subscribe(OnProjectUnLoadedEvent, ThreadOption.UIThread);
        }

        private void LoadProject(ProjectInfo projectInfo)
        {
            CurrentProjectInfo = projectInfo;
            SetTitleBar();
        }

        private void OnProjectLoadedEvent(ProjectInfo projectInfo)
        {
            CurrentProjectInfo = projectInfo;
            // Every recent-project entry is wired to this one command instance, which is resolved
            // from the command repository on each load.
            OpenExistingProjectCommand openProjectCommand = context.Resolve<ICommandRepository>().GetCommand<OpenExistingProjectCommand>();
            // Cleared first so that each load rebuilds the list instead of appending duplicate
            // entries.
            recentProjectsToolStripMenuItem.DropDownItems.Clear();
            foreach (string projectKey in recentlyUsedService.ItemKeys)
            {
                AddRecenProjectsMenuItem(projectKey, openProjectCommand);
            }
        }

        private void OnProjectUnLoadedEvent(ProjectInfo projectInfo)
        {
            CurrentProjectInfo = null;
            SetTitleBar();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Releases the designer container before the base shell disposes itself.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            // 
            // CommissioningDriveStartupShell
            // 
            Text = "Drive Startup";
        }
    }
}
