/*
 * A command whose Refresh does nothing, so its state never changes.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;

namespace EmptyCommands
{
    partial class NoOpCommand : AbstractCommand
    {
        public override void Refresh()
        {
        }
    }
}
