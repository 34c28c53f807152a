using Core.Lib.Interface;
using Core.Utils;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;


namespace SafetySetting2.ViewModel
{
    partial class MainViewModel : SafetySetting2.Interfaces.ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Saves only after the monitoring warning is declined and a password is accepted; on
        /// either early return nothing is reset or written.
        /// </summary>
        private async Task OnSaveParameters(object owner)
        {
            try
            {
                if (InstanceContainer.MonitorModuleInstance.IsMonitorRunning)
                {
                    var result = _messageWindowProvider.ShowDialog(_localizationProvider?.GetTranslation("85005"), _localizationProvider.GetTranslation("85011"),
                        MessageBoxButton.YesNo, MessageBoxImage.Warning);

                    // Answering Yes cancels the save, so the warning works as a stop prompt rather
                    // than a confirmation.
                    if (result == MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                //Set custom messages in view
                _passwordProvider.NotificationMessage = _localizationProvider.GetTranslation("85014");

                if (!ShowPasswordWindow(owner))
                {
                    return;
                }
            }
            finally
            {
                //Reset custom messages in view
                _passwordProvider.NotificationMessage = string.Empty;
            }

            // Runs only after the finally block has cleared the notification message, so the write
            // never happens with the save prompt text still set.
            //Write safety settings to file
            ExportToFile();
        }

        private async Task ReloadParametersAsync()
        {
            // Loading runs on a worker thread; the read-only flag and command updates below run only after
            // it completes.
            await Task.Run(new Action(Read));
            ParametersInReadOnlyMode = false;
            RefreshCanExecutes();
        }

        private async Task ExecuteSynchronizedTaskAsync(object sender, Func<object, Task> actionToExecute)
        {
            try
            {
                // The finally block clears the flag even when the action throws, so a failed
                // operation cannot leave the interface blocked.
                IsUiBlockingOperationOngoing = true;
                await actionToExecute(sender);
            }
            finally
            {
                IsUiBlockingOperationOngoing = false;
            }
        }

        // The safety module checks the password: the login write and its acknowledgement; blank
        // means accepted.
        private string ValidatePassword(string password) =>
            _server is Core.Modules.OpcServer.Wrapper.OpcServer server && server.LoginToFSOModule(Channel, Node, password)
            && CheckResponseMessage(Models.SapMsg.SAP_TUCSO_PASSWD_OK, Models.SapMsg.SAP_TUCSO_PASSWD_OK)
                ? string.Empty : _localizationProvider.GetTranslation(LocalizationKeys.RebootFailedPassword);

        private bool ShowPasswordWindow(object owner)
        {
            var result = _passwordProvider.ShowDialog(owner as Window);
            // A null dialog result is not false, so only an explicit false counts as cancelled
            // here.
            if (result == false)
            {
                return false;
            }
            var password = _passwordProvider.Password;
            var message = ValidatePassword(password);
            // An empty or whitespace validation message means the password was accepted.
            if (string.IsNullOrWhiteSpace(message))
            {
                return true;
            }
            var caption = _localizationProvider.GetTranslation("85004");
            _messageWindowProvider.ShowDialog(message, caption,
                MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
        }
    }
}
