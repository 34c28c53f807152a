/*
 * Saves pending changes and then releases the shell's target, but only when that target is a
 * StepsDefinitionParametersSource; otherwise it does nothing. A failure in either step shows an
 * error box instead of reaching the caller. The success message appears only when both steps
 * finish.
 */
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.ParameterComparer.Properties;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class MakeReleaseCommand : BaseCommand
    {
        public MakeReleaseCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.MakeRelease, workspace, loggerManager)
        {
        }

        #region Command implementation

        public override void Execute(object parameter)
        {
            StepsDefinitionParametersSource boundSource = Workspace.Shell.Target as StepsDefinitionParametersSource;

            if (boundSource != null)
            {

                try
                {
                    // If saving throws, MakeRelese is never called.
                    SaveChanges();

                    boundSource.MakeRelese();

                    MessageBox.Show(Resources.AutomationReleaseMessage00de6a40, Resources.AutomationMakeReleasef3c3af3c, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, Resources.AutomationErrorWhileReleasingDRIVecfc18a5, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
    }
}
