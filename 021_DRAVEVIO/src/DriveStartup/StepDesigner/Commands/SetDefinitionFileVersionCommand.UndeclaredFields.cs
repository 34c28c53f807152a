/*
 * Lets the user edit the project's definition file version in a modal FileVersionDialog seeded
 * with ProjectManager.FileVersion, and writes the value back only when the dialog returns OK.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Dialogs;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SetDefinitionFileVersionCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            FileVersionDialog dialog = new FileVersionDialog(ProjectManager.FileVersion);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ProjectManager.FileVersion = dialog.FileVersion;
            }
        }

        private void UpdateCanExecute()
        {
            // The command is enabled only while a current file name is set, and this is
            // re-evaluated on every ProjectManager property change, whichever property changed.
            CanExecute = !string.IsNullOrEmpty(ProjectManager.CurrentFile);
        }

        void ProjectManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCanExecute();
        }
    }
}
