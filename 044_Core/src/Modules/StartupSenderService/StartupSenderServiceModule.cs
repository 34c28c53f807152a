/*
 * Checks at module start whether reports left unsent from earlier sessions can now go out and, if
 * so, asks the user whether to send them; it also starts an optional update check. Initialize
 * resolves two named IStartupSender instances, then starts the send check and the update check
 * without awaiting either. The send check needs an internet connection and at least one sender
 * whose CanSend result is true. Only then, and only if the user has not opted out in core
 * settings, is a Yes/No dialog shown. Its Closed event triggers sending through both senders on
 * Yes, and its check box event writes the opt-out flag back to settings.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.UpdateCheck;
using Core.Properties;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;



namespace Core.Modules.StartupSenderService
{
    [Module(ModuleName = "StartupSenderServiceModule")]
    public partial class StartupSenderServiceModule : ModuleBase
    {
        private readonly IInternetConnectionValidator internetConnectionValidator;
        private readonly ICoreSettings coreSettings;
        private readonly IMessageWindowService messageWindowService;
        private readonly ILocalizationProvider localizationProvider;
        private readonly IUpdateHandler updateHandler;
        /// <summary>
        /// Both senders are assigned in Initialize, not in the constructor, so they stay null until
        /// Initialize runs; every method that uses them depends on that order.
        /// </summary>
        private IStartupSender firmwareSender;
        private IStartupSender pdfSender;

        public StartupSenderServiceModule(IUnityContainer container, IInternetConnectionValidator internetConnectionValidator,
            ICoreSettings coreSettings, IMessageWindowService messageWindowService,
            ILocalizationProvider localizationProvider, IUpdateHandler updateHandler)
            : base(container, nameof(StartupSenderServiceModule))
        {
            this.internetConnectionValidator = internetConnectionValidator;
            this.coreSettings = coreSettings;
            this.messageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            this.updateHandler = updateHandler;
        }

        public override void Initialize()
        {
            // The senders are resolved under the names they are registered with.
            firmwareSender = Container.Resolve<IStartupSender>(nameof(FirmwareUpdateOfflineReportSender));
            pdfSender = Container.Resolve<IStartupSender>(nameof(OfflineEmailSender));

            SendReportsThatAreNotSentOnPreviousPcshutdownOccurences();

            //update provjera koja nema veze direktno s slanjem reporta
            UpdateCheckThatRemindsOptionallyAsync();
        }
        
        /// <summary>
        /// Returns false at once when there is no connection, so neither CanSend is called; any
        /// exception from the CanSend calls propagates to the caller.
        /// </summary>
        private async Task<bool> CheckIfSendingConfigurationFilesAreIsPossible()
        {
            if (!internetConnectionValidator.IsConnected())
                return false;

            bool firmwareUpdateReportsCanBeSent = false;
            bool offlineEmailsCanBeSent = false;

            await Task.Run(() =>
            {
                //collect all the CanSend() flags and wait for all the tasks
                List<Task<bool>> allTasks = new List<Task<bool>>
                {
                    firmwareSender.CanSend(),
                    pdfSender.CanSend()
                };

                Task[] areTasksDone = allTasks.ToArray();

                // Blocks the thread-pool thread started by Task.Run until both tasks finish; if
                // either faults, WaitAll throws an AggregateException out of the awaited Task.Run.
                Task.WaitAll(areTasksDone);

                // The indices follow the list order: 0 is the firmware sender and 1 the PDF
                // sender.
                firmwareUpdateReportsCanBeSent = allTasks[0].Result;
                offlineEmailsCanBeSent = allTasks[1].Result;
            });

            // Either sender being ready is enough; for example, false for firmware and true for
            // PDF gives true.
            return firmwareUpdateReportsCanBeSent || offlineEmailsCanBeSent;
        }


        /// <summary>
        /// Async void because Initialize cannot await it; module initialization goes on while the
        /// check runs. A failed check shows no prompt.
        /// </summary>
        private async void SendReportsThatAreNotSentOnPreviousPcshutdownOccurences()
        {
            bool canSend;
            try
            {
                canSend = await CheckIfSendingConfigurationFilesAreIsPossible();
            }
            catch (Exception)
            {
                // A failed check ends the method quietly, so the exception never escapes this
                // async void method.
                return;
            }

            if (canSend)
            {
                if (coreSettings.DontRemindServiceReportNotification == false)//<u slucaju da je vec checkiran
                {
                    // Both handlers are attached before Show, so a check box click or a close
                    // during the dialog is caught.
                    SubscribeToCheckBoxClicked();
                    messageWindowService.Closed += OnMessageWindowClosed;

                    messageWindowService.Show(
                        DialogType.GeneralInfo,
                        new DialogConfiguration(
                            localizationProvider.GetTranslation("WantToOpenServiceReportNotificationQuestionText"),
                            localizationProvider.GetTranslation("Information"),
                            new Guid("c1a74ae2-4e3a-445c-9f89-a09a62cd1352"),
                            MessageBoxButton.YesNo,
                            new Dictionary<MessageBoxResult, string>
                            {
                                { MessageBoxResult.No, "NoUpperCaseString" }
                            },
                            localizationProvider.GetTranslation("UpdateFoundDescriptiveText"),
                            ContentDisplayMethod.ScrollableMessage,
                            null,
                            localizationProvider.GetTranslation("OkString"),
                            localizationProvider.GetTranslation("DontShowMeAgainText")),
                        new List<TaskResult>
                        {
                            (TaskResult)localizationProvider.GetTranslation("YesUpperCaseString"),
                            (TaskResult)localizationProvider.GetTranslation("NoUpperCaseString"),
                            (TaskResult)localizationProvider.GetTranslation("ServiceReportText")
                        },
                        null);
                }
            }
        }


        private async void UpdateCheckThatRemindsOptionallyAsync()
        {
            //kako ne bi block-ali UI
            await updateHandler.UpdateWithRemindOptionAsync().ConfigureAwait(false);
        }


        private void OnMessageWindowClosed(object sender, EventArgs e)
        {
            if (messageWindowService == null)
                return;

            // The handler detaches itself first, so each Show leads to at most one round of
            // sending, even if Closed fires again.
            messageWindowService.Closed -= OnMessageWindowClosed;

            if (messageWindowService.Result == MessageBoxResult.Yes)
            {
                // On Yes both senders are asked to send, even if only one of them reported that it
                // could.
                pdfSender.Send();
                firmwareSender.Send();
            }
        }


        private void SubscribeToCheckBoxClicked()
        {
            // Removing the handler before adding it keeps a single subscription when the dialog is
            // shown more than once.
            messageWindowService.CheckBoxClicked -= CheckBoxClicked;
            messageWindowService.CheckBoxClicked += CheckBoxClicked;
        }


        private void CheckBoxClicked(object sender, EventArgs e)
        {
            // The sender is read as the check box state; anything that is not a bool becomes null
            // and is stored as false.
            SaveDontRemindServiceReportNotification(sender as bool?);
        }


        private void SaveDontRemindServiceReportNotification(bool? value)
        {
            coreSettings.DontRemindServiceReportNotification = value ?? false;
            // Saving at once persists the flag, so later runs of the send check see the opt-out
            // and skip the dialog.
            coreSettings.Save();
        }
    }
}
