/*
 * Gives the wizard's step presenter the step container that the main shell already contains, so
 * that presenter shows wizard steps inside that shell.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Controls.Steps.StepContainer;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class InitializeStepPresenterTask : IStartupTask
    {
        #region Instance Variables
        private readonly IWizardContext _context;
        private readonly DriveStartupShellBase _mainViewShell;
        #endregion

        #region Constructor
        /// <summary>
        /// Neither argument is checked for null, so a null context or shell only fails later, when
        /// Execute calls Resolve or reads the container.
        /// </summary>
        public InitializeStepPresenterTask(DriveStartupShellBase shell, IWizardContext context)
        {
            _context = context;
            _mainViewShell = shell;
        }
        #endregion

        #region IStartupTask Members
        public void Execute()
        {
            // Initializes StepPresenter with the step container, because wizard container already exists in main shell.
            _context.Resolve<WizardStepPresenter>().StepContainer = _mainViewShell.wizardStepContainer;
        }

        #endregion
    }
}
