/*
 * Command that sets itself enabled on every Refresh, while its Execute override is empty.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using System;

namespace StubCommands
{
    internal class PlaceholderCommand : AbstractCommand
    {
        public override void Refresh()
        {
            this.IsEnabled = true;
            
            return;
        }

        protected override void Execute(object sender, EventArgs e)
        {
        }
    }
}
