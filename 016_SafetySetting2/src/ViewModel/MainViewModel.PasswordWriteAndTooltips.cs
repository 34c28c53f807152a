/*
 * Part of the main view model that runs the password-change exchange with the drive over the OPC
 * server, keeps command tooltips and CanExecute state current, reloads filters and turns
 * enumerated parameter numbers into display text. A password change goes through
 * ConfirmChangePassword, which asks the user and then writes 1 to the read-message address.
 * WritePasswordToDrive then writes the password, polls the response address through
 * CheckResponseMessage and writes 1 to the read-message address again. Every drive address is
 * built from a resource format with Channel and Node, and drive access only goes ahead when
 * _server is an OpcServer.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SafetySetting2.Properties;
using Helpers = Core.Lib.Utils.Helpers;
using OpcServer = Core.Modules.OpcServer.Wrapper.OpcServer;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Recomputes every tooltip before raising CanExecuteChanged, so the tooltips already match
        /// the enabled flags when the UI re-queries the commands. The null checks let this run
        /// before the commands are assigned.
        /// </summary>
        private void NotifyCommandsCanExecuteChanged()
        {
            UpdateRebootTooltip();
            UpdatePrintTooltip();
            UpdateSaveSettingsTooltip();
            UpdateLoadSettingsTooltip();
            UpdateApplySettingsTooltip();
            UpdateReadSettingsTooltip();
            UpdateChangePasswordTooltip();

            if (ReadSettingsFromDriveCommand != null) ReadSettingsFromDriveCommand.RaiseCanExecuteChanged();
            if (ApplySettingsToDriveCommand != null) ApplySettingsToDriveCommand.RaiseCanExecuteChanged();
            if (PrintReportCommand != null) PrintReportCommand.RaiseCanExecuteChanged();
            if (ChangePasswordCommand != null) ChangePasswordCommand.RaiseCanExecuteChanged();
            if (RebootFsoCommand != null) RebootFsoCommand.RaiseCanExecuteChanged();
            if (LoadSettingsCommand != null) LoadSettingsCommand.RaiseCanExecuteChanged();
            if (SaveSettingsCommand != null) SaveSettingsCommand.RaiseCanExecuteChanged();
        }

        private void LoadFilters()
        {
            // Disposes the old filter view models before the collection is replaced. A fresh set
            // comes from the factory, and each new filter is subscribed through
            // UpdateFilterSubscription with true.
            if (_filterCategories != null) _filterCategories.ToList().ForEach(f => f.Dispose());
            _filterCategories = new ObservableCollection<FilterViewModel>(_filterViewModelFactory.Create());
            _filterCategories.ToList().ForEach(f => UpdateFilterSubscription(f, true));
        }

        private void ChangeVisibilityOfApplyMarkerInAllFilters()
        {
            // Runs SetFilters through the dispatcher proxy, so this can be called from a thread
            // that is not the UI thread.
            _dispatcherProxy.Invoke(SetFilters);
        }

        private bool ConfirmChangePassword(object owner)
        {
            var changeText = (string)_localizationProvider.GetTranslation("Change");
            var text = (string)_localizationProvider.GetTranslation("OldToNewPasswordMessage");
            var cancelText = (string)_localizationProvider.GetTranslation("Cancel");

            // The owner is cast with as, so an owner that is not a Window is passed as null. Any
            // answer other than OK aborts before the drive is touched.
            var messageBoxResult = _messageWindowProvider.ShowDialog(owner as Window, text, changeText, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, cancelText);
            if (messageBoxResult != MessageBoxResult.OK)
                return false;

            // Even after the user confirms, a server that is not an OpcServer makes this return
            // false without any message.
            if (!(_server is OpcServer server))
                return false;

            var caption = (string)_localizationProvider.GetTranslation("ChangePassword");
            var messageAddress = string.Format(Resources.ReadMessageAddress, Channel, Node);

            // A WriteValue result of 0 counts as success here. Any other result shows the
            // localized failure box with the ChangePassword caption.
            if (server.WriteValue(messageAddress, 1) == 0)
                return true;

            var couldNotChangePasswordMessage = (string)_localizationProvider.GetTranslation("CouldNotChangePasswordMessage");
            _messageWindowProvider.Show(couldNotChangePasswordMessage, caption, MessageBoxButton.OK, MessageBoxImage.Hand);

            return false;
        }

        /// <summary>
        /// Polls the drive's response address until it reports one of the two awaited codes.
        /// Returns false if the server is not an OpcServer, on a password failure while awaiting
        /// SAP_TUCSO_PASSWD_OK, or after ten tries.
        /// </summary>
        private bool CheckResponseMessage(SapMsg responseMessage, SapMsg expectedResponseMessage)
        {
            if (!(_server is OpcServer server))
                return false;

            var responseMessageAddress = string.Format(Resources.ResponseMessageAddress, Channel, Node);
            var faultReason = Resources.CantChangePasswordText;

            // Makes at most ten reads, sleeping one second after a null read or an unmatched code.
            // The calling thread can therefore block for about ten seconds.
            const int maxRetries = 10;
            for (var tryCount = 0; tryCount < maxRetries; tryCount++)
            {
                var responseMessageObject = server.ReadValue(responseMessageAddress);
                if (responseMessageObject == null)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                var responseMessageValue = Convert.ToInt32(responseMessageObject);
                // The integer is turned back into its decimal text for ParseEnum, with SAPRET_FAIL
                // passed as the second argument.
                var receivedMessage = ParseEnum<SapMsg>(responseMessageValue.ToString(), SapMsg.SAPRET_FAIL);

                if (receivedMessage == responseMessage || receivedMessage == expectedResponseMessage)
                    return true;

                // When waiting for the password OK, a password failure is final: stop at once instead
                // of polling out the remaining retries.
                if (responseMessage == SapMsg.SAP_TUCSO_PASSWD_OK && receivedMessage == SapMsg.SAP_TUCSO_PASSWD_FAIL)
                    return false;

                System.Threading.Thread.Sleep(1000);
            }

            // Only the timeout path logs. For example, the call from WritePasswordToDrive logs
            // CantChangePasswordText followed by
            // "SAP_TUCSO_PASSWD_CHANGE_OK,SAP_TUCSO_PASSWD_CHANGE_OK". The early password-failure
            // return logs nothing.
            faultReason = string.Concat(faultReason, responseMessage.ToString(), ",", expectedResponseMessage.ToString());

            _logger.Error(faultReason);

            return false;
        }

        private void UpdateDriveAccessibility()
        {
            _driveState = _driveAccessibilityService.CanWriteToDrive(_currentUiDrive);
        }

        /// <summary>
        /// Returns an empty string when all three steps succeed. Otherwise it returns localized
        /// text saying which step failed.
        /// </summary>
        private string WritePasswordToDrive(string password)
        {
            if (!(_server is OpcServer server))
                return string.Empty;

            try
            {
                var passwordAddress = string.Format(Resources.FirmwareVersionAddress, Channel, Node);

                // The password is written to the address built from
                // Resources.FirmwareVersionAddress, and a nonzero write result stops here.
                if (server.WriteValue(passwordAddress, password) != 0)
                    return (string)_localizationProvider.GetTranslation("CanNotWriteToDriveText");

                // Both arguments are the same code, so only SAP_TUCSO_PASSWD_CHANGE_OK ends the
                // polling early. The password-failure shortcut does not apply because
                // responseMessage is not SAP_TUCSO_PASSWD_OK. The " (2)" suffix tells this failure
                // apart from the failed write above.
                if (!CheckResponseMessage(SapMsg.SAP_TUCSO_PASSWD_CHANGE_OK, SapMsg.SAP_TUCSO_PASSWD_CHANGE_OK))
                    return string.Concat(_localizationProvider.GetTranslation("CanNotWriteToDriveText"), " (2)");

                var messageAddress = string.Format(Resources.ReadMessageAddress, Channel, Node);

                // This repeats the write of 1 to the read-message address that
                // ConfirmChangePassword performs.
                if (server.WriteValue(messageAddress, 1) != 0)
                    return (string)_localizationProvider.GetTranslation("CouldNotChangePasswordMessage");
            }
            catch (Exception exception)
            {
                // Any exception from the writes or the polling comes back as text from
                // Helpers.GetInnerException instead of being thrown.
                var faultReason = Helpers.GetInnerException(exception);

                return faultReason;
            }

            return string.Empty;
        }

        private void UpdateIsPrintReportCommandEnabled(bool value)
        {
            // Refreshes the tooltips and commands at once on the current thread. The parameterless
            // overload below goes through the dispatcher proxy instead.
            IsPrintReportCommandEnabled = value;
            NotifyCommandsCanExecuteChanged();
        }

        private void UpdateIsPrintReportCommandEnabled()
        {
            _dispatcherProxy.Invoke(NotifyCommandsCanExecuteChanged);
        }

        private void UpdateApplySettingsTooltip()
        {
            if (!IsApplySettingsToDriveCommandEnabled)
            {
                ApplySettingsTooltip = _localizationProvider.GetTranslation("NotAccessible");
                return;
            }

            // Takes the card-view text first, then the configured-date text, then an empty string.
            ApplySettingsTooltip = GetCardView() ?? GetSafetyCongiguredDate() ?? string.Empty;
        }

        private void UpdateChangePasswordTooltip()
        {
            if (!IsChangePasswordCommandEnabled)
            {
                ChangePasswordTooltip = _localizationProvider.GetTranslation("NotAccessible");
                return;
            }

            ChangePasswordTooltip = GetCardView() ?? GetSafetyCongiguredDate() ?? string.Empty;
        }

        private void UpdateLoadSettingsTooltip()
        {
            // The load and save tooltips skip the configured-date fallback, and the load tooltip
            // never shows NotAccessible.
            LoadSettingsTooltip = GetCardView() ?? string.Empty;
        }

        private void RefreshFilterForParameterWithValueInParameterList()
        {
            // Turns each enumerated parameter whose Value still holds a number into display text.
            // For example, Value "3" matches the list item with Value 3; Value becomes that item's
            // text and RawValue becomes 3. Values that no longer parse as integers are skipped, so
            // a second pass leaves them unchanged.
            foreach (var parameter in Parameters)
            {
                if (parameter.ValueType != SafetyParameterType.Enumerated)
                    continue;

                if (!int.TryParse(parameter.Value, out var valueInParameterList))
                    continue;

                foreach (var parameterItem in parameter.ValueNameList)
                {
                    if (parameterItem.Value != valueInParameterList)
                        continue;

                    if (parameter.Target == SafetyParameterTarget.Common)
                    {
                        // Common parameters show the matched list item's own name.
                        parameter.Value = parameterItem.Name;
                    }
                    else if (parameter.Target == SafetyParameterTarget.FSO)
                    {
                        // FSO parameters take their display text from the reader by number and
                        // language; Common parameters use the list item's name.
                        parameter.Value = _parameterPropertiesReader.GetListItemName(SafetyParameterTarget.FSO, parameter.Group, parameter.Index, parameterItem.Value);
                    }
                    else
                    {
                        // Any target other than Common or FSO gets this fixed literal text.
                        parameter.Value = @"Kein Safety Parameter";
                    }

                    // The item matched valueInParameterList, so both assignments store the same
                    // number.
                    parameter.RawValue = (uint)valueInParameterList;
                    parameter.RawValue = (uint)parameterItem.Value;

                    // Stops at the first list item with the matching number.
                    break;
                }
            }
        }

        private void UpdatePrintTooltip()
        {
            // Print stays enabled in its tooltip when either the print or the change-password
            // command is enabled. NotAccessible appears only when both are disabled.
            if (!IsPrintReportCommandEnabled && !IsChangePasswordCommandEnabled)
            {
                PrintTooltip = _localizationProvider.GetTranslation("NotAccessible");
                return;
            }

            PrintTooltip = GetCardView() ?? GetSafetyCongiguredDate() ?? string.Empty;
        }

        private void UpdateReadSettingsTooltip()
        {
            if (!IsReadSettingsFromDriveCommandEnabled)
            {
                ReadSettingsTooltip = _localizationProvider.GetTranslation("NotAccessible");
                return;
            }

            ReadSettingsTooltip = GetCardView() ?? GetSafetyCongiguredDate() ?? string.Empty;
        }

        private void UpdateRebootTooltip()
        {
            if (!IsRebootFsoCommandEnabled)
            {
                RebootTooltip = _localizationProvider.GetTranslation("NotAccessible");
                return;
            }

            RebootTooltip = GetCardView() ?? GetSafetyCongiguredDate() ?? string.Empty;
        }

        private void UpdateSaveSettingsTooltip()
        {
            // A false CanConfigure shows the FileContainsNoSettings text instead of NotAccessible.
            if (!CanConfigure)
            {
                SaveSettingsTooltip = _localizationProvider.GetTranslation("FileContainsNoSettings");
                return;
            }

            SaveSettingsTooltip = GetCardView() ?? string.Empty;
        }
    }
}
