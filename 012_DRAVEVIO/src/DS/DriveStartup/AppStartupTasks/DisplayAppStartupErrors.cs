/*
 * Hands the messages collected by the wizard message logger to the message list dialog at startup.
 */
using System;
using System.Linq;
using Autofac;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = Int32.MaxValue)]
    public class DisplayAppStartupErrors : IStartupTask
    {
        private readonly IWizardMessageLogger messageLogger;
        private readonly IViewManager viewManager;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DisplayAppStartupErrors(IWizardMessageLogger messageLogger,
            IViewManager viewManager)
        {
            this.messageLogger = messageLogger;
            this.viewManager = viewManager;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // Single throws unless the view manager holds exactly one MessageListDialog. ToArray
            // takes a snapshot that replaces whatever Messages held before, so messages logged
            // after this task runs do not appear in the assigned array.
            viewManager.Views.OfType<MessageListDialog>().Single().Messages = messageLogger.Messages.ToArray();
        }
    }
}
