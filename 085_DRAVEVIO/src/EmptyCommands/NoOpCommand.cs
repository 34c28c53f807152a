using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;

namespace EmptyCommands
{
    /// <summary>
    /// A command whose Refresh leaves its state unchanged.
    /// </summary>
    class NoOpCommand : AbstractCommand
    {
        public override void Refresh()
        {
        }
    }
}
