/*
 * Sets the window title and tab tooltip from a loaded file, changes the drive password, and runs
 * the automatic safety configuration check. Password change and configuration check each show a
 * progress dialog, do their work off the calling thread with Task.Run, close the dialog in a
 * finally block, and then report the outcome in a message dialog. The configuration check shares a
 * cancel flag with the progress dialog's cancel callback.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using SafetySetting2.Interfaces;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        private void UpdateWindowTitle(bool loadFromFile, string filePath)
        {
            string toolTip = null;
            // The first non-blank title seen is cached, so later calls without a file restore that
            // title.
            _originalWindowTitle = string.IsNullOrWhiteSpace(_originalWindowTitle) ? _windowManager.ActiveWindowTitle : _originalWindowTitle;
            string text = _originalWindowTitle;
            if (loadFromFile && filePath != null)
            {
                // For example, "C:\cfg\a.xml" on a drive named "E:" gives "a.xml - E:"; a null
                // drive gives "a.xml - ".
                text = Path.GetFileName(filePath) + " - " + _currentUiDrive?.Name;
                toolTip = filePath;
            }
            _windowManager.SetTitle(text, CurrentActiveWindowId, null);
            _windowManager.SetTabToolTip(toolTip, CurrentActiveWindowId);
        }

        private async Task<bool> ModifyPasswordAsync(string oldPassword, string newPassword)
        {
            _progressWindow.CreateDialog(_localizationProvider.GetTranslation("WaitingSwitchingTips"), Visibility.Hidden, Visibility.Visible, false);
            _progressWindow.Show();
            string errorMessage = string.Empty;
            try
            {
                // An empty string means success; any other text is the message to show.
                errorMessage = await ChangePasswordAsync(oldPassword, newPassword);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}", ex));
                // An exception leaves errorMessage empty, so the generic failure text is used.
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    errorMessage = _localizationProvider.GetTranslation("PasswordSwitchingFail");
                }
            }
            finally
            {
                // The progress dialog closes before any result dialog opens, including after an
                // exception.
                _progressWindow.Close();
            }
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                _messageWindowProvider.ShowDialog(_localizationProvider.GetTranslation("PasswordSwitchSuccess"), "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return true;
            }
            else
            {
                _messageWindowProvider.ShowDialog(errorMessage, _localizationProvider.GetTranslation("AnotherProcedureAlreadyRunning"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        private async Task<string> ChangePasswordAsync(string oldPassword, string newPassword)
        {
            // The new password is written only if validating the old one returns an empty result;
            // the first non-empty message is returned as it stands.
            string result = await Task.Run(() => ValidatePassword(oldPassword));
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            result = await Task.Run(() => WritePasswordToDrive(newPassword));
            if (!string.IsNullOrWhiteSpace(result))
            {
                return result;
            }
            return string.Empty;
        }

        private async Task<bool> CheckAutoSafetyConfigAsync()
        {
            bool doCancel = false;
            _progressWindow.CreateDialog(_localizationProvider.GetTranslation("CheckAutoConfigFileText"), Visibility.Visible, false);
            // The lambda and Write(ref doCancel) refer to the same captured variable, so pressing
            // cancel is visible to the running Write.
            _progressWindow.CancelProcedure = () => doCancel = true;
            _progressWindow.Show();
            bool isSuccess = false;
            try
            {
                isSuccess = await Task.Run(() => Write(ref doCancel));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("{0}", ex));
                isSuccess = false;
            }
            finally
            {
                _progressWindow.Close();
            }
            // Success needs both a true result and no cancel; a cancel is reported as canceled
            // even if Write returned true.
            if (!doCancel && isSuccess)
            {
                string translation = _localizationProvider.GetTranslation("CheckAutoConfigFileSuccess");
                _messageWindowProvider.ShowDialog(translation, "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (doCancel)
            {
                string translation2 = _localizationProvider.GetTranslation("ConfigFileCheckCanceled");
                _messageWindowProvider.ShowDialog(translation2, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                string translation3 = _localizationProvider.GetTranslation("ConfigFileCheckFailed");
                _messageWindowProvider.ShowDialog(translation3, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // These refreshes run after every outcome: success, cancel or failure.
            UpdateIsPrintReportCommandEnabled(true);
            UpdateDriveAccessibility();
            // The raw result is returned, so a canceled run can still return true.
            return isSuccess;
        }
    }
}
