/*
 * Command whose Refresh returns at once, leaving its enabled state unchanged.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;

namespace SelectAllCommands
{
    internal partial class NoOpCommand : AbstractCommand
    {
        public override void Refresh()
        {
            return;
        }
    }
}
