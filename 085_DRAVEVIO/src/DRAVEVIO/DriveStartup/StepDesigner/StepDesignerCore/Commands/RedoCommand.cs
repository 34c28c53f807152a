/*
 * Redo command whose Refresh is empty, so it leaves IsEnabled untouched.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public class RedoCommand : AbstractCommand
    {
        public override void Refresh()
        {
        }
    }
}
