/*
 * Shows the modal SignFileDialog while the project manager's automatic reload-on-change scope is
 * held, and disposes that scope once the dialog closes.
 */
using DRAVEVIO.DriveStartup.StepDesigner.Dialogs;
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SignFileCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            using ((ProjectManagementService as ProjectManager).ReloadAutomaticallyIfFileChanges())
            {
                new SignFileDialog(m_loggerManager).ShowDialog();
            }
        }
    }
}
