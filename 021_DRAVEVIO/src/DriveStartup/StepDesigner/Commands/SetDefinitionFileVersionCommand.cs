/*
 * Execute opens a FileVersionDialog seeded with the project manager's current file version. It
 * writes the chosen version back only when the dialog returns OK. SetEnabled runs from the
 * property-changed handler and allows the command only while a current file is set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Dialogs;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SetDefinitionFileVersionCommand : Command
    {
        #region Command implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            var dialog = new FileVersionDialog(m_projectManager.FileVersion);
            // Any other result leaves the version unchanged.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                m_projectManager.FileVersion = dialog.FileVersion;
            }
        }
        #endregion

        #region Private Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetEnabled()
        {
            // A null or empty current file disables the command.
            CanExecute = !string.IsNullOrEmpty(m_projectManager.CurrentFile);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrentFile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetEnabled();
        }
        #endregion
    }
}
