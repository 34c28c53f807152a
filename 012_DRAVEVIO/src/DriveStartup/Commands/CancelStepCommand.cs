/*
 * Cancels the wizard navigator's current step, then switches its own CanExecute off.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Commands;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class CancelStepCommand : Command
    {
        public override void Execute(object parameter) {
            Workspace.Navigator.CurrentStep.Cancel();
            CanExecute = false;
        }

    }
}
