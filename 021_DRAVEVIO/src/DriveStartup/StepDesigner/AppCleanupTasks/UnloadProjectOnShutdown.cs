/*
 * Unloads the current designer project as a cleanup task by handing the work to the injected
 * project manager, so teardown runs through the shared cleanup mechanism.
 */
using DRAVEVIO.DriveStartup.WizardEngine.AppCleanup;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.AppCleanupTasks
{
    public class UnloadProjectOnShutdown : ICleanupTask
    {
        private readonly IDesignerProjectManager _projectManager;
        public UnloadProjectOnShutdown(IDesignerProjectManager projectManager)
        {
            _projectManager = projectManager;
        }

        public void Execute()
        {
            _projectManager.UnloadProject();
        }
    }
}
