/*
 * At module start-up, this checks whether either of two startup senders has something to send and,
 * if so, asks the user in an information dialog whether to send it. Initialize resolves both
 * senders from the container, then starts the dialog check and the update check. Both are
 * fire-and-forget async void methods, so Initialize can return before either finishes.
 * InitializeSenderAsync decides whether the dialog appears. CloseWindowHandler, attached just
 * before the dialog is shown, triggers the sends when the user answers Yes.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.UpdateCheck;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.StartupSenderService
{
    [Module(ModuleName = nameof(StartupSenderServiceModule))]
    public partial class StartupSenderServiceModule : ModuleBase
    {
        public override void Initialize()
        {
            // Both senders must be resolved before ShowWindow runs, because InitializeSenderAsync
            // and CloseWindowHandler use them.
            firmwareUpdateReportsStartupSender = Container.Resolve<IStartupSender>("FirmwareUpdateReportsStartupSender");
            offlineEmailsStartupSender = Container.Resolve<IStartupSender>("OfflineEmailsStartupSender");

            ShowWindow();

            // ShowWindow hands control back here at its first incomplete await, so the update
            // check can start while sender availability is still being evaluated.
            CheckForUpdate();
        }

        private async Task<bool> InitializeSenderAsync()
        {
            // Without a connection nothing is checked and no dialog is shown.
            if (!internetConnectionValidator.IsConnected())
                return false;

            bool firmwareUpdateReportsCanBeSent = false;
            bool offlineEmailsCanBeSent = false;

            // The blocking WaitAll runs on a thread-pool thread, so the calling thread only awaits
            // and is not blocked.
            Task senderInitTask = Task.Run(() =>
            {
                var canSendTasks = new List<Task<bool>>
                {
                    firmwareUpdateReportsStartupSender.CanSend(),
                    offlineEmailsStartupSender.CanSend()
                };
                // If either CanSend faults, WaitAll throws an AggregateException. The await then
                // rethrows it inside ShowWindow, which catches it.
                Task.WaitAll(canSendTasks.ToArray());
                firmwareUpdateReportsCanBeSent = canSendTasks[0].Result;
                offlineEmailsCanBeSent = canSendTasks[1].Result;
            });

            await senderInitTask;

            // The dialog is shown when at least one sender can send; for example, false for
            // firmware reports and true for offline emails gives true.
            return firmwareUpdateReportsCanBeSent || offlineEmailsCanBeSent;
        }

        private async void ShowWindow()
        {
            bool canShow;
            try
            {
                canShow = await InitializeSenderAsync();
            }
            catch (Exception)
            {
                // Without a usable availability result, no dialog is shown.
                return;
            }

            if (canShow)
            {
                // Subscribing before Show ensures the close is observed; the handler unsubscribes
                // itself when it runs.
                MessageWindowService.Closed += CloseWindowHandler;
                MessageWindowService.Show(DialogType.Information,
                    new DialogConfiguration(LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.StartupSenderWindowHeader)),
                    LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.StartupSenderWindowContent)),
                    OperatingSystemHelper.WelcomePageMessageboxIdentifier,
                    MessageBoxButton.YesNo,
                    new Dictionary<MessageBoxResult, string> { { MessageBoxResult.No, nameof(Core.Lib.Properties.Resources.StartupSenderWindowCloseAndReport) } },
                    LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.CollectLogFilesWindowTitle)),
                    ContentDisplayMethod.Stringtable), new List<TaskResult>
                    {
                        (TaskResult)LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.StartupSenderWindowLeaveWindowOpen)),
                        (TaskResult)LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.StartupSenderWindowIgnoreDuration)),
                        (TaskResult)LocalisationProvider.GetTranslation(nameof(Core.Lib.Properties.Resources.StartupSenderWindowCloseWindow))});
            }
        }

        private void CloseWindowHandler(object sender, EventArgs e)
        {
            if (MessageWindowService != null)
            {
                MessageWindowService.Closed -= CloseWindowHandler;

                // Any answer other than Yes sends nothing. On Yes both senders are called, offline
                // emails first, even if only one of them reported it could send.
                if (MessageWindowService.Result == MessageBoxResult.Yes)
                {
                    offlineEmailsStartupSender.Send();
                    firmwareUpdateReportsStartupSender.Send();
                }
            }
        }

        private async void CheckForUpdate()
        {
            // ConfigureAwait(false) lets the continuation run off the captured context; nothing
            // follows the await.
            await updateHandler.UpdateWithRemindOptionAsync().ConfigureAwait(false);
        }
    }
}
