/*
 * Startup task that registers the step designer's four dockable panels with the view manager. All
 * registration runs inside a delegate passed to the shell's InvokeOnGui, which routes the control
 * creation through the shell's user-interface thread helper. Each panel is set up by a fluent
 * chain that gives its width, docking side and visibility options and ends with Configure.
 */
using System.Windows.Forms;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.StepDesigner.Toolbox;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Controls.Parameters;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    /// <summary>
    /// Execution order 0, shared with the language startup tasks in this document.
    /// </summary>
    [ExecutionOrder(Order = 0)]
    public class InitializeViewsTask : IStartupTask
    {
        /// <summary>
        /// The shell is needed both to marshal the work onto the GUI and to supply the Views menu
        /// item that the panels attach to.
        /// </summary>
        public InitializeViewsTask(IViewManager viewManager, StepDesignerShell shell)
        {
            this.viewManager = viewManager;
            this.shell = shell;
        }

        private readonly StepDesignerShell shell;
        private readonly IViewManager viewManager;

        #region IStartupTask

        /// <summary>
        /// Does no work on the calling thread itself; everything is queued through the shell.
        /// </summary>
        public void Execute()
        {
            // Toolbox and steps browser dock left, properties and parameter browser dock right,
            // each 200 wide. The menu shortcuts are T, F4 and Alt+P, where Keys.P | Keys.Alt
            // combines the flags. The steps browser gets no menu entry, cannot be hidden, and its
            // ShowIf condition always returns true.
            shell.InvokeOnGui(() =>
            {
                // Toolbox
                viewManager.AddView<Toolbox>()
                    .SetWidth(200)
                    .SetDocking(ViewArea.Left)
                    .SetAutoHide(false)
                    .ShowInMenu(shell.viewsToolStripMenuItem, Keys.T)
                    .Configure();

                // Properties
                viewManager.AddView<PropertiesGrid>()
                    .SetWidth(200)
                    .SetDocking(ViewArea.Right)
                    .SetAutoHide(false)
                    .SetImage(DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.PropertiesHS)
                    .ShowInMenu(shell.viewsToolStripMenuItem, Keys.F4)
                    .Configure();

                // Selection
                viewManager.AddView<DesignerStepsBrowser>()
                    .SetWidth(200)
                    .SetDocking(ViewArea.Left)
                    .SetCannotHide()
                    .ShowIf(() => true)
                    .Configure();

                // Browse Parameters
                viewManager.AddView<BrowseParametersDialog>()
                    .SetWidth(200)
                    .SetDocking(ViewArea.Right)
                    .SetAutoHide(false)
                    .ShowInMenu(shell.viewsToolStripMenuItem, Keys.P | Keys.Alt)
                    .Configure();
            });
        }

        #endregion
    }
}
