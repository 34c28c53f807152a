/*
 * Startup step, ordered after command binding, that gives the shell its UI extension sites: one
 * wrapping the main menu strip and one settings dialog.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.ParameterComparer.Controls;

using System.Collections.Generic;

namespace DRAVEVIO.DS.ParameterComparer.AppStartupTasks
{
    [ExecutionOrderAttribute(Order = 1)]
    public class InitializeUIExtensionSiteTask : IStartupTask
    {
        private readonly ParameterComparerShell shell;

        public InitializeUIExtensionSiteTask(ParameterComparerShell shell)
        {
            this.shell = shell;
        }

        public void Execute()
        {
            // Assigning a new list replaces whatever sites the shell held before rather than
            // adding to them.
            List<IUIExtensionSite> extensionSites = new List<IUIExtensionSite>()
            {
                new MenuExtensionSite(this.shell.menuStrip1),
                new SettingsDialog()
            };
            this.shell.UIExtensionSites = extensionSites;
        }
    }
}
