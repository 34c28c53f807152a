using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Modes.Commissioning
{
    /// <summary>
    /// Shell for commissioning mode; keeps CurrentProjectInfo in step with project load and unload
    /// and shows it in the title bar.
    /// </summary>
    public class CommissioningDriveStartupShell : DriveStartupShellBase
    {
        private readonly IWizardContext context;

        private readonly IRecentlyUsedService<ProjectInfo> recentlyUsedService;
        private System.ComponentModel.IContainer components;

        private void LoadProject(ProjectInfo projectInfo)
        {
            CurrentProjectInfo = projectInfo;
            SetTitleBar();
        }

        /// <summary>
        /// Rebuilds the recent-projects menu from scratch on each load, so keys already shown are
        /// not duplicated; the title bar is not refreshed here.
        /// </summary>
        private void OnProjectLoadedEvent(ProjectInfo projectInfo)
        {
            CurrentProjectInfo = projectInfo;
            OpenExistingProjectCommand openProjectCommand = context.Resolve<ICommandRepository>().GetCommand<OpenExistingProjectCommand>();
            // Clearing first means the menu holds exactly the current service keys, in their
            // order.
            recentProjectsToolStripMenuItem.DropDownItems.Clear();
            foreach (string projectKey in recentlyUsedService.ItemKeys)
            {
                AddRecenProjectsMenuItem(projectKey, openProjectCommand);
            }
        }

        private void OnProjectUnLoadedEvent(ProjectInfo projectInfo)
        {
            // Cleared before SetTitleBar so the title no longer shows the unloaded project.
            CurrentProjectInfo = null;
            SetTitleBar();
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
            components = new System.ComponentModel.Container();

            // 
            // CommissioningDriveStartupShell
            // 
            Text = "Drive Startup";
        }
    }
}
