/*
 * Passes the command parameter, as an IMessageInfo array, to the single MessageListDialog among
 * the views, assigning its Messages through BeginInvokeOnGui.
 */
namespace DRAVEVIO.DriveStartup.Commands
{
    using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
    using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
    using DRAVEVIO.WizardEngine.Api;

    using System.Linq;
    
    public class DisplayMessagesCommand : Command
    {
        public override void Execute(object parameter)
        {
            // Single throws unless exactly one MessageListDialog is present; the cast runs inside
            // the lambda, so a non-array parameter fails only when that delegate runs.
            this.Views.OfType<MessageListDialog>().Single().BeginInvokeOnGui(c => c.Messages = (IMessageInfo[])parameter);
        }
    }
}
