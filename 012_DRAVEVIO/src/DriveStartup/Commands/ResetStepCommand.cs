/*
 * Resets whichever wizard step the workspace navigator currently points at, and does nothing when
 * there is no current step.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Reset current step of step guide commands
    /// </summary>
    public class ResetStepCommand : Command
    {
        private readonly Workspace Workspace;

        public ResetStepCommand(Workspace workspace, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.Reset, loggerManager)
        {
            Workspace = workspace;
        }

        /// <summary>
        /// Command Execution 
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            try
            {
                // The step is read when the command runs, so the reset applies to whichever step
                // is current at that moment.
                IWizardStep currentStep = Workspace.Navigator.CurrentStep;
                if (currentStep != null)
                {
                    currentStep.Reset();
                }
            }
            catch (Exception ex)
            {
                // Failures from the navigator or from the step's Reset are logged and then
                // rethrown unchanged, so the caller still sees the exception.
                m_loggerManager.LogError(ex);
                throw;
            }
        }
    }
}
