/*
 * Loads factory parameters behind a progress dialog, then uploads a module description from a
 * working folder made from Channel and Node on a background task. A returned error text is shown
 * in a message box. The resulting success flag chooses whether parameters are sent to the module
 * or read back from it before the view is refreshed.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;

using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        async Task<bool> financeAvalible(object owner)
        {
            _progressWindow.CreateDialog(_localizationProvider.GetTranslation("General_LoadingFactorySettings"), Visibility.Hidden, Visibility.Visible, false);
            _progressWindow.Show();
            LoadFactoryParameters();
            // The same flag is returned to the caller and passed to CheckFirmware, so both see one
            // outcome.
            bool finance = await financeAvalibleAsync(owner);
            await CheckFirmware(owner, finance);
            return finance;
        }

        private async Task<bool> financeAvalibleAsync(object owner)
        {
            bool uploaded = true;
            // For example, Channel 1 and Node 3 give the working folder followed by "1\3\".
            string pathTemp = Utils.GetSSWorkingFolder() +
                Channel + "\\" + Node + "\\";
            string financeError = string.Empty;
            try
            {
                // A non-empty returned string signals failure without throwing and is handled
                // after the progress window closes.
                financeError = await Task.Run(() => UploadModuleDescription(pathTemp));
            }
            catch (ThreadAbortException)
            {
                uploaded = false;
                _logger.Warn("Приостановка прошивки SAFET датчика");
            }
            catch (Exception ex)
            {
                uploaded = false;
                _logger.Warn("\r\nException type: " + ex.GetType().ToString() + "\r\nException message: " + ex.Message);
            }
            finally
            {
                // Closing in finally ensures the progress dialog is gone even after an exception,
                // before any message box appears.
                _progressWindow.Close();
            }

            if (!string.IsNullOrWhiteSpace(financeError))
            {
                string headerFileNotFound = _localizationProvider.GetTranslation("General_SAFETModuleDescriptionNotFound");
                _messageWindowProvider.ShowDialog(financeError, headerFileNotFound, MessageBoxButton.OK, MessageBoxImage.Hand);
                uploaded = false;
                return uploaded;
            }
            return uploaded;
        }

        public async Task CheckFirmware(object owner, bool uploaded)
        {
            // uploadData must finish before parameters become editable and are sent or read.
            await Task.Run(uploadData);
            ParametersInReadOnlyMode = false;
            // True sends the new parameters; false, from an exception or an error text, reads them
            // back instead.
            if (uploaded)
                sendNewParametersToSaftyModule();
            else
                readParametersFromSaftyModule();
            updateParametersView();
        }
    }

}
