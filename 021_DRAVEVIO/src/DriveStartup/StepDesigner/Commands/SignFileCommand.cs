/*
 * Execute shows a modal SignFileDialog inside the scope returned by
 * ReloadAutomaticallyIfFileChanges.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Dialogs;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SignFileCommand : Command
    {
        #region Command Implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            // The using ends that scope once the dialog closes, even if it throws.
            using ((m_projectManager as ProjectManager).ReloadAutomaticallyIfFileChanges())
            {
                new SignFileDialog(m_loggerManager).ShowDialog();
            }
        }
        #endregion
    }
}
