/*
 * Saves pending changes and then marks the target step-definition source as released. It reports
 * success, or the exception's message, in a message box. When the shell's target is not a
 * StepsDefinitionParametersSource, nothing happens.
 */
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class MakeReleaseCommand : BaseCommand
    {
        public override void Execute(object parameter)
        {                        
            // save changed parameters
            if(Workspace.Shell.Target is StepsDefinitionParametersSource target)
            {
                // SaveChanges runs before MakeRelese. If the save throws, the release is skipped
                // and only the error box is shown.
                try
                {
                    SaveChanges();
                    target.MakeRelese();
                    MessageBox.Show(CoreResources.XmlSaved, CoreResources.Save, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (System.Exception e)
                {
                    MessageBox.Show(e.Message, CoreResources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }            
        }
    }
}
