using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using System.Linq;

namespace DRAVEVIO.DS.DriveStartup.WizardEngine.UI.AppStartup
{
    using DriveStartup;

    /// <summary>
    /// Connecting the controls to the WizardContext
    /// </summary>
    /// <remarks>
    /// The WizardContext should be connectable to any form or control after UI is created.
    /// It is the only way the WizardContext is accessible from Wizard Steps.
    /// </remarks>
    [ExecutionOrder(Order = 1)]
    public class ConnectControlsToWizardContextTask : IStartupTask
    {
        #region Constructor and public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectControlsToWizardContextTask(DriveStartupShellBase shell, IWizardContext context, IDSLoggerManager loggerManager)
        {
            this.shell = shell;
            this.context = context;
            this.loggerManager = loggerManager;
            StartupLogger.Log("ConnectControlWithWizardContextTask is running " + this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // The walk starts at the shell form, so the shell itself is connected if it is
            // connectable.
            ConnectWizardContextToControlsRecursively(shell);
            // Status strip items are ToolStripItems, not Controls, so the recursive walk never
            // reaches them and they are connected here.
            ConnectWizardContextToStrip(shell.StatusStrip);
        }

        #endregion Constructor and public methods

        #region Non-public code

        /// <summary>
        /// Connects wizard context to control and iterates over child controls.
        /// </summary>
        /// <param name="control">Control.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectWizardContextToControlsRecursively(Control control)
        {
            // Controls that are not connectable give null here and are not connected, but their
            // children are still visited below.
            IWizardConnectable connectable = control as IWizardConnectable;
            if (connectable != null)
            {
                loggerManager.LogImportantInfo(DRAVEVIO.DriveStartup.Properties.Resources.ConnectedWizardContextToControlLogMessage, connectable);
                connectable.Connect(context);
            }

            // Every control on the path is visited, and each connectable one is connected once per
            // Execute call.
            foreach (Control child in control.Controls)
            {
                ConnectWizardContextToControlsRecursively(child);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectWizardContextToStrip(StatusStrip statusStrip)
        {
            // Only the strip's top-level Items are checked. Items that are not connectable are
            // skipped by OfType, and drop-down children are not reached.
            foreach (IWizardConnectable item in statusStrip.Items.OfType<IWizardConnectable>())
            {
                loggerManager.LogImportantInfo(DRAVEVIO.DriveStartup.Properties.Resources.ConnectedWizardContextToControlLogMessage, item);
                item.Connect(context);
            }
        }

        #endregion Non-public code

        #region Non-public data

        /// <summary>
        /// Logger to log dataobjects and exception
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        /// <summary>
        /// We need a reference to the context, so we can pass it to the controls
        /// </summary>
        private readonly IWizardContext context;

        /// <summary>
        /// We need a reference to the shell in order to browse the control hierarchy
        /// </summary>
        private readonly DriveStartupShellBase shell;
        #endregion Non-public data
    }
}
