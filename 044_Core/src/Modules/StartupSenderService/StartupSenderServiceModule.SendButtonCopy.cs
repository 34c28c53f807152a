/*
 * At module start, resolves two startup senders from the container, checks connectivity and asks
 * both whether they have something to send, and if either does, shows a yes/no confirmation
 * dialog. Initialize starts this chain without awaiting it, so the dialog can appear after
 * Initialize returns. Closing the dialog with Yes calls Send on both senders through the Closed
 * handler, which detaches itself first so it runs once per dialog.
 */
using Core.Lib.BaseClass;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.StartupSenderService
{
    [Module(ModuleName = "StartupSenderServiceModule")]
    public partial class StartupSenderServiceModule : ModuleBase
    {
        public override void Initialize()
        {
            // Both senders must be resolved before InitializeStartupSenderService runs, because
            // StartServices calls CanSend on each.
            EmailSender = Container.Resolve<IStartupSender>(EmailSenderIdentifier);
            FirmwareUpdateReportSender = Container.Resolve<IStartupSender>(FirmwareUpdateReportsSenderIdentifier);

            InitializeStartupSenderService();
        }

        private async Task<bool> StartServices() 
        {
            // Without a connection, neither sender is queried and no dialog is shown.
            if (!internetConnectionValidator.IsConnected())
                return false;

            bool firmwareUpdateReportsCanBeSent = false;
            bool offlineEmailsCanBeSent = false;

            await Task.Run(() =>
            {
                var canSendDataTask = new List<Task<bool>> { EmailSender.CanSend(), FirmwareUpdateReportSender.CanSend() };
                var tasks = canSendDataTask.ToArray();
                // Blocks a pool thread until both CanSend tasks finish; if either faults, WaitAll
                // throws an AggregateException.
                Task.WaitAll(tasks);

                offlineEmailsCanBeSent = canSendDataTask[1].Result;
                firmwareUpdateReportsCanBeSent = canSendDataTask[0].Result;
            });

            // One sender having data is enough to return true.
            if (!( firmwareUpdateReportsCanBeSent || offlineEmailsCanBeSent))
                return false;

            return true;
        }

        private async void InitializeStartupSenderService()
        {
            var IsStarted = await StartServices();

            if (IsStarted)
            {
                // Subscribed before Show so that the dialog's close is not missed.
                messageWindowService.Closed += new EventHandler(SendButton_Click);

                DialogConfiguration configuration = new DialogConfiguration(localization.GetTranslation(TitleTranslationId), localization.GetTranslation(MessageTranslationId), MessageBoxButton.YesNo,
                new Dictionary<MessageBoxResult, string>
                {
                    { MessageBoxResult.No, CheckInternetConnectionId }
                }, localization.GetTranslation(DetailsTranslationId), ContentDisplayMethod.Expander, null);

                messageWindowService.Show(DialogType.Confirmation, configuration, new List<TaskResult>
                {
                    (TaskResult)localization.GetTranslation(DoNotResendTranslationId),
                    (TaskResult)localization.GetTranslation(ResendTranslationId),
                    (TaskResult)localization.GetTranslation(EmptyTranslationId)
                }, null);
            }
        }
       
        private void SendButton_Click(object sender, EventArgs e)
        {
            if (messageWindowService != null)
            {
                // A new delegate for the same instance method compares equal, so this removes the
                // handler added before Show.
                messageWindowService.Closed -= new EventHandler(SendButton_Click);

                // Any result other than Yes leaves both senders untouched.
                if (messageWindowService.Result == MessageBoxResult.Yes)
                {
                    FirmwareUpdateReportSender.Send();
                    EmailSender.Send();
                }
            }

        }

    }
}
