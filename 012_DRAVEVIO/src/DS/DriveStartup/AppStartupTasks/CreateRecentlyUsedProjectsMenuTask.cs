/*
 * Fills the shell's recent-projects menu at startup with one entry per key in
 * recentlyUsedService.ItemKeys, in the order the service yields them. Every entry is bound to an
 * OpenExistingProjectCommand taken from a freshly invoked command repository factory. The project
 * path is handed to the shell alongside the command rather than stored in it. An empty key list
 * adds no entries.
 */
using Autofac;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = -1)]
    public class CreateRecentlyUsedProjectsMenuTask : IStartupTask
    {
        private readonly ServiceFactory<ICommandRepository> commandServiceFactory;
        private readonly IRecentlyUsedService<ProjectInfo> recentlyUsedService;
        private readonly DriveStartupShellBase shell;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateRecentlyUsedProjectsMenuTask(
            IRecentlyUsedService<ProjectInfo> recentlyUsedService, DriveStartupShellBase shell, ServiceFactory<ICommandRepository> commandServiceFactory)
        {
            this.recentlyUsedService = recentlyUsedService;
            this.shell = shell;
            this.commandServiceFactory = commandServiceFactory;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            foreach (var projectPath in recentlyUsedService.ItemKeys)
            {
                AddRecentlyUsedProjectPath(projectPath);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddRecentlyUsedProjectPath(string fullFilename)
        {
            // The factory is invoked once per path, so each menu item gets its command through a
            // new call rather than a single shared lookup.
            var command = commandServiceFactory().GetCommand<OpenExistingProjectCommand>();
            shell.AddRecenProjectsMenuItem(fullFilename, command);
        }
    }
}
