/*
 * Offers to send pending reports when the module initializes, then starts an update check without
 * waiting for that offer. Two IStartupSender instances are resolved by name and asked in the
 * background whether they have anything to send. If either does and the stored opt-out flag is
 * off, a yes/no message window is shown. A Yes result sends both. The window's checkbox writes the
 * opt-out flag and saves it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Modularity;
using System.Threading.Tasks;
using Core.Lib.OperatingSystem;
using Core.Properties;
using Core.Modules.UpdateCheck;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace Core.Modules.StartupSenderService
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Core.Lib.OperatingSystem;
    using Core.Properties;
    using Core.Modules.UpdateCheck;
    using Microsoft.Practices.Prism.Modularity;
    using Core.Lib.BaseClass;
    using Unity;
    using Core.Lib.Interface;
    using Core.Lib.UserControls.MessageWindowServices;
    using System.Windows;

    /// <summary>
    /// Module that offers to send pending startup reports and then starts the update check.
    /// </summary>
    [Module(ModuleName = "StartupSenderServiceModule")]
    public partial class StartupSenderServiceModule : ModuleBase
    {
        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            // Both senders must be resolved before TryToSendReportsInfo runs, because the
            // background check and the close handler use these fields.
            H3r1mYhwgC = fmT1EgHBXb.Resolve<IStartupSender>("firmwareUpdateFile");

            dqM12BLt3U = fmT1EgHBXb.Resolve<IStartupSender>("offlineReports");

            // TryToSendReportsInfo is async void, so Initialize continues at its first await, and
            // CheckForUpdates starts before the dialog is shown or answered.
            TryToSendReportsInfo();
            CheckForUpdates();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> SendReportsIfPossibleAsync()
        {
            // With no connection, neither sender is queried, and returning false means no dialog
            // appears.
            if (!sAo1qBXGnp.IsConnected())
            {
                return false;
            }

            bool firmwareUpdateReportsCanBeSent = false;
            bool offlineEmailsCanBeSent = false;

            // Task.Run keeps the blocking WaitAll off the calling thread; the captured locals are
            // read only after this await completes.
            await Task.Run(() => {
                List<Task<bool>> taskList = new List<Task<bool>>()
                {
                    H3r1mYhwgC.CanSend(),
                    dqM12BLt3U.CanSend(),
                };

                Task[] taskArray = taskList.ToArray();
                // If either CanSend faults, WaitAll throws AggregateException, which the awaiting
                // TryToSendReportsInfo catches and then shows nothing.
                Task.WaitAll(taskArray);

                firmwareUpdateReportsCanBeSent = taskList[0].Result;
                offlineEmailsCanBeSent = taskList[1].Result;
            });

            // True if either sender can send, e.g. false | true gives true and the dialog is
            // offered.
            return firmwareUpdateReportsCanBeSent | offlineEmailsCanBeSent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void TryToSendReportsInfo()
        {
            Task<bool> task = SendReportsIfPossibleAsync();
            try
            {
                // Any failure in the check ends the flow silently with no dialog.
                await task;
            }
            catch (Exception)
            {
                return;
            }
            if (!task.Result)
            {
                return;
            }

            // A previously stored opt-out suppresses the dialog even when reports are pending.
            if (M1A1fJsJ8B.DontRemindServiceReportNotification)
            {
                return;
            }

            // The remove-then-add in SubscribeToCheckBox leaves exactly one checkbox handler, even
            // if this path runs more than once.
            SubscribeToCheckBox();

            // The handler is attached before Show so the close is observed.
            O6P185YXtS.Closed += MessageWindowClosed;

            O6P185YXtS.Show(DialogType.GenericMessage, new DialogConfiguration(wi81OiiRbU.GetTranslation("Dialog_ServiceReport_Title"), wi81OiiRbU.GetTranslation("Dialog_ServiceReport_Text"), new Guid("7AD14A98-64B8-11DB-A5D6-23FD55D89593"), MessageBoxButton.YesNo, new Dictionary<MessageBoxResult, string>() { { MessageBoxResult.No, "Dialog_ServiceReport_ShowWhatsSent" } }, wi81OiiRbU.GetTranslation("Dialog_ServiceReport_Label"), ContentDisplayMethod.FlowDocument, null, wi81OiiRbU.GetTranslation("Dialog_ServiceReport_Header"), wi81OiiRbU.GetTranslation("Dialog_ServiceReport_FirstTime")), new List<TaskResult>() { (TaskResult)wi81OiiRbU.GetTranslation("Dialog_ServiceReport_ButtonAccept"), (TaskResult)wi81OiiRbU.GetTranslation("Dialog_ServiceReport_ButtonAcceptAndRemember"), (TaskResult)wi81OiiRbU.GetTranslation("SecuritySettingsCancel_ShortVariant") }, null);
        }

        private void MessageWindowClosed(object sender, EventArgs e)
        {
            if (O6P185YXtS == null)
            {
                return;
            }

            // Detaching here prevents a later close of the same window from sending again.
            O6P185YXtS.Closed -= MessageWindowClosed;

            // Only Yes sends; both senders are called, offline reports first.
            if (O6P185YXtS.Result != MessageBoxResult.Yes)
            {
                return;
            }

            dqM12BLt3U.Send();
            H3r1mYhwgC.Send();
        }

        private void SubscribeToCheckBox()
        {
            O6P185YXtS.CheckBoxClicked -= SomeInformationCheckBoxClickedAsync;
            O6P185YXtS.CheckBoxClicked += SomeInformationCheckBoxClickedAsync;
        }

        private async void CheckForUpdates()
        {
            await cc51QmN14n.UpdateWithRemindOptionAsync().ConfigureAwait(false);
        }

        private void SomeInformationCheckBoxClickedAsync(object sender, EventArgs e)
        {
            // The sender is read as a nullable bool; anything else becomes null.
            UpdateSettings(sender as bool?);
        }

        private void UpdateSettings(bool? toSave)
        {
            // A null value is stored as false, which turns the reminder back on.
            M1A1fJsJ8B.DontRemindServiceReportNotification = toSave.HasValue ? toSave.Value : false;
            M1A1fJsJ8B.Save();
        }
    }
}
