namespace DRAVEVIO.DriveStartup.Commands
{
    using WizardEngine;
    using DRAVEVIO.DriveStartup.Utils;
    /// <summary>
    /// Represents a command to cancel the current step.
    /// </summary>
    public class CancelStepCommand : Command
    {       
        private readonly Workspace m_workspace;

        public CancelStepCommand(Workspace workspace, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.Cancel, loggerManager)
        {
            m_workspace = workspace;
        }


        /// <summary>
        /// Executes the command parameter. Cancels the current step of the workspace navigator.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        public override void Execute(object parameter)
        {
            // Assumes the navigator has a current step; with none this throws a
            // NullReferenceException.
            m_workspace.Navigator.CurrentStep.Cancel();         
            // Disabled right after cancelling, so the same step is not cancelled twice until
            // something enables the command again.
            CanExecute = false;
        }
    }
}
