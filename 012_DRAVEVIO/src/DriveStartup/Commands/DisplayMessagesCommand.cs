/*
 * Passes the command parameter, an array of messages, to the one message list dialog known to the
 * view manager.
 */
using System;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.WizardEngine.Api;


namespace DRAVEVIO.DriveStartup.Commands
{

	/// <summary>
	/// Display the messages
	/// </summary>
	public class DisplayMessagesCommand : Command
	{
		private readonly IViewManager View;

		public DisplayMessagesCommand(IViewManager viewManager, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
			: base(DriveStartupCommands.DisplayMessages, loggerManager)
		{
			View = viewManager;
		}

		public override void Execute( object parameter )
		{
			// Single throws unless exactly one MessageListDialog exists; the cast sits inside the
			// lambda, so a wrong parameter type fails only when BeginInvokeOnGui runs it.
			this.View.Views.OfType<MessageListDialog>().Single().BeginInvokeOnGui(c => c.Messages = (IMessageInfo[])parameter);
		}

	}
}
