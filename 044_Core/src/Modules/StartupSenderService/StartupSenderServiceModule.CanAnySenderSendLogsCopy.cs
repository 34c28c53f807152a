/*
 * Resolves two named startup senders when the module initializes, then checks for an internet
 * connection and asks both senders whether they can send. If either one can, it shows a yes/no
 * message window, and answering Yes makes both senders send. Initialize fills the sender fields
 * before the check runs. The Closed handler is attached before Show so that the answer is caught.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.StartupSenderService
{
    [Module(ModuleName = "StartupSenderServiceModule")]
    public class StartupSenderServiceModule : ModuleBase
    {
        private IStartupSender firmwareUpdateReportSender;
        private IStartupSender emailSender;

        #region Private methods

        public override void Initialize()
        {
            // Each sender is resolved by its registration name, so the two fields hold different
            // implementations of the same interface.
            firmwareUpdateReportSender = Pg63t4pnpi.Resolve<IStartupSender>("FirmwareUpdateReportSender");
            emailSender = Pg63t4pnpi.Resolve<IStartupSender>("EmailSender");

            CoreSenderServiceAsync();
        }

        private async Task<bool> CanAnySenderSendLogsAsync()
        {
            IInternetConnectionValidator internetConnectionValidator = XQR3eaNDuy;

            // Without a connection, neither sender is asked and no window appears.
            if (internetConnectionValidator.IsConnected() == false)
            {
                return false;
            }

            bool firmwareUpdateReportsCanBeSent = false;
            bool offlineEmailsCanBeSent = false;

            // Both CanSend calls start together, and Task.WaitAll blocks a pool thread inside
            // Task.Run rather than the caller.
            await Task.Run(() =>
            {
                List<Task<bool>> tasks = new List<Task<bool>>()
                {
                    emailSender.CanSend(),
                    firmwareUpdateReportSender.CanSend()
                };

                Task.WaitAll(tasks.ToArray());

                firmwareUpdateReportsCanBeSent = tasks[0].Result;
                offlineEmailsCanBeSent = tasks[1].Result;
            });

            // True if either sender reports it can send, so the question appears when at least one
            // has work.
            return firmwareUpdateReportsCanBeSent || offlineEmailsCanBeSent;
        }

        /// <summary>
        /// Called from Initialize without being awaited, so initialization returns before the check
        /// finishes.
        /// </summary>
        private async void CoreSenderServiceAsync()
        {
            if (await CanAnySenderSendLogsAsync() == false)
            {
                return;
            }

            var x = B3l3mr7afX;

            x.Closed += OnMessageWindowClosed;

            var y = new DialogConfiguration(
               Yeh3YjxUf3.GetTranslation("FirmwareUpdateSenderServiceScreenQuestionTitle"),
               Yeh3YjxUf3.GetTranslation("FirmwareUpdateSenderServiceScreenQuestion"),
               MessageBoxButton.YesNo,
               new Dictionary<MessageBoxResult, string>
               {
                    {MessageBoxResult.No, "DenyOption" }
               },
               Yeh3YjxUf3.GetTranslation("FirmwareUpdateSenderServiceTaskNames"),
               ContentDisplayMethod.BulletPoints);

            x.Show(DialogType.MessageWindow, y, new List<TaskResult>
            {
                (TaskResult)Yeh3YjxUf3.GetTranslation("FirmwareUpdateSenderService"),
                (TaskResult)Yeh3YjxUf3.GetTranslation("EmailSenderService"),
                (TaskResult)Yeh3YjxUf3.GetTranslation("OverallResult")
            }, null);
        }

        private void OnMessageWindowClosed(object sender, EventArgs e)
        {
            if (B3l3mr7afX == null)
            {
                return;
            }

            // Unsubscribing here makes the handler run once per subscription.
            B3l3mr7afX.Closed -= OnMessageWindowClosed;

            // Only a Yes result triggers sending; any other result leaves both senders untouched.
            if (B3l3mr7afX.Result != MessageBoxResult.Yes)
            {
                return;
            }

            // Both senders are told to send even if only one reported it could.
            firmwareUpdateReportSender.Send();
            emailSender.Send();
        }

        #endregion
    }
}
