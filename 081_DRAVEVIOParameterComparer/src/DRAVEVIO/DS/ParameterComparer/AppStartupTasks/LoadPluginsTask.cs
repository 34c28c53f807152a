/*
 * Last of these startup steps (order 2): passes the shell to each injected plugin's Load, after
 * the commands and UI extension sites have been set up.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.ParameterComparer;

using System.Collections.Generic;


namespace DRAVEVIO.DS.ParameterComparer.AppStartupTasks
{
    [ExecutionOrderAttribute(Order = 2)]
    public class LoadPluginsTask : IStartupTask
    {
        private readonly IEnumerable<IParameterComparerPlugIn> plugins;
        private readonly ParameterComparerShell shell;

        public LoadPluginsTask(IEnumerable<IParameterComparerPlugIn> plugins, ParameterComparerShell shell)
        {
            this.plugins = plugins;
            this.shell = shell;
        }

        public void Execute()
        {
            // Plugins load one at a time in enumeration order, and an exception from one stops the
            // rest from loading.
            foreach (var plugin in this.plugins)
            {
                plugin.Load(this.shell);
            }
        }
    }
}
