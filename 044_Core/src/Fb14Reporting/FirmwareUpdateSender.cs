/*
 * Sends firmware update reports through a REST connector, either one report or a batch of offline
 * reports, and tells the user the outcome through modal dialogs with localized text. Each send
 * runs inside a cancellable progress action. The connector's string response counts as success
 * when null or empty; otherwise that text is shown as the error. A single send checks the report
 * and the internet connection first, while a batch is filtered and the connection is checked once.
 * Disposal disposes the message window provider and the connector and clears the other references
 * except the readonly internet validator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Core.Fb14Reporting.Interfaces;
using Core.Fb14Reporting.Model;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.OperatingSystem;
using Core.Utils.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;

namespace Core.Fb14Reporting
{
    /// <summary>
    /// Holds injected services only; besides the disposed flag, no report state lives between
    /// calls, so Send and SendMany are independent of each other.
    /// </summary>
    public class FirmwareUpdateSender : System.IDisposable, IFirmwareUpdateSender
    {
        public FirmwareUpdateSender(IFb14ReportingRestConnector fb14ReportingRestConnector,
            IActionWithProgressProvider actionWithProgressProvider,
            LocalizationProvider localizationProvider,
            IMessageWindowProvider messageWindowProvider,
            IInternetConnectionValidator internetConnectionValidator, ICustomLogger logger)
        {
            _fb14ReportingRestConnector = fb14ReportingRestConnector;
            _actionWithProgressProvider = actionWithProgressProvider;
            _localizationProvider = localizationProvider;
            _messageWindowProvider = messageWindowProvider;
            _internetConnectionValidator = internetConnectionValidator;
            _logger = logger;
        }

        public async Task<bool> Send(FirmwareUpdateReport firmwareUpdateReport)
        {
            // The data check runs before the connection check, so a null report never triggers a
            // connection probe. Each failing check shows its own error dialog before false is
            // returned.
            if (!ValidateData(firmwareUpdateReport)) return false;
            if (!ValidateInternetConnection()) return false;
            try
            {
                // A false result means SendReportWithProgress has already shown the server's error
                // text, so this method falls through to the final return without a second dialog.
                if (await SendReport(firmwareUpdateReport))
                {
                    string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                    string message = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.SuccessfulSend");
                    _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                    return true;
                }
            }
            catch (TaskCanceledException)
            {
                // Cancelling the progress action surfaces as TaskCanceledException; it is shown as
                // information and not logged.
                string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                string message = (string) _localizationProvider.GetTranslation("Global.ErrorOperationIsCancelled");
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            catch (Exception exception)
            {
                // Any other failure is logged with the full exception text before the generic
                // error dialog is shown.
                _logger.Error(exception.ToString());
                string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                string message = (string) _localizationProvider.GetTranslation("Global.ErrorSendingData");
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            // Reached only when the connector returned a non-empty response.
            return false;
        }

        public async Task<IList<OfflineReport>> SendMany(IList<OfflineReport> firmwareUpdateOfflineReports)
        {
            // Null entries and entries without DibData.FirmwareUpdate are dropped. A null input,
            // or nothing left after filtering, yields null rather than an empty list, and no
            // dialog is shown in that case.
            var firmwareUpdateReports = CreateFirmwareUpdateReportCollection(firmwareUpdateOfflineReports);
            if (firmwareUpdateReports == null || firmwareUpdateReports.Count == 0) return null;
            if (!ValidateInternetConnection()) return null;
            // Any failed report clears this flag, so the success dialog appears only when every
            // filtered report succeeded. For example, with three reports where the second fails,
            // two are returned and the user sees only the error dialog from the failed send.
            bool showSuccessMessage = true;
            var successfulReports = new List<OfflineReport>();
            try
            {
                foreach (var firmwareUpdateOfflineReport in firmwareUpdateReports)
                {
                    var firmwareUpdate = firmwareUpdateOfflineReport?.DibData?.FirmwareUpdate;
                    if (firmwareUpdate == null) continue;
                    // Reports are sent one after another, and each send awaits its own progress
                    // dialog before the next starts.
                    bool success = await SendReport(firmwareUpdate);
                    if (success) successfulReports.Add(firmwareUpdateOfflineReport);
                    else showSuccessMessage = false;
                }
            }
            catch (TaskCanceledException)
            {
                string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                string message = (string) _localizationProvider.GetTranslation("Global.ErrorOperationIsCancelled");
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                // On cancel, the reports already sent successfully are returned. If the third of
                // five is cancelled, the result holds whichever of the first two succeeded.
                return successfulReports;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());
                string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                string message = (string) _localizationProvider.GetTranslation("Global.ErrorSendingData");
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                // Any other exception returns an empty list, even if earlier reports in the batch
                // were sent.
                return new List<OfflineReport>();
            }

            if (showSuccessMessage)
            {
                string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
                string message = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.SuccessfulSend");
                _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            return successfulReports;
        }

        private static IList<OfflineReport> CreateFirmwareUpdateReportCollection(IList<OfflineReport> firmwareUpdateOfflineReports)
        {
            // Both null and empty input map to null, which SendMany treats as nothing to send.
            if (firmwareUpdateOfflineReports == null || firmwareUpdateOfflineReports.Count == 0) return null;
            var resultList = new List<OfflineReport>();
            foreach (var report in firmwareUpdateOfflineReports)
            {
                if (report?.DibData?.FirmwareUpdate != null)
                    resultList.Add(report);
            }
            return resultList;
        }

        private bool ValidateData(FirmwareUpdateReport firmwareUpdateReport)
        {
            // Only null is checked here; the report's contents are passed on as they are.
            if (firmwareUpdateReport != null) return true;
            string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
            string message = (string) _localizationProvider.GetTranslation("Global.ErrorCannotFindData");
            _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        private bool ValidateInternetConnection()
        {
            // The connection is probed once per call, just before any sending starts.
            if (_internetConnectionValidator.IsConnected()) return true;
            string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
            string message = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.NoInternetConnection");
            _messageWindowProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        private async Task<bool> SendReport(FirmwareUpdateReport firmwareUpdateReport)
        {
            // A thin wrapper that passes on the progress result unchanged.
            if (await SendReportWithProgress(firmwareUpdateReport)) return true;
            return false;
        }

        private async Task<bool> SendReportWithProgress(FirmwareUpdateReport firmwareUpdateReport)
        {
            // The progress provider supplies the cancellation token to the connector call and
            // awaits its string response. The two localized strings and the three false flags are
            // passed to the provider as they stand.
            string response = await _actionWithProgressProvider.ProgressWithCancellation(
                token => _fb14ReportingRestConnector.SendFirmwareUpdateAsync(firmwareUpdateReport, token),
                (string) _localizationProvider.GetTranslation("DW.BarcodeSender.SendingData"),
                (string) _localizationProvider.GetTranslation("DW.BarcodeSender.DownloadingBarcodeReport"),
                false,
                false,
                false);
            // An empty or null response is the only success signal. Any other text is shown
            // verbatim as the error message, under the same title used for the other dialogs.
            if (string.IsNullOrEmpty(response)) return true;
            string title = (string) _localizationProvider.GetTranslation("DW.BarcodeSender.Title");
            _messageWindowProvider.ShowDialog(response, title, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag stops the services from being disposed twice, and only the disposing path
            // touches them.
            if (disposing && !_disposed)
            {
                // Only the message window provider and the connector are disposed; the progress
                // provider, localization provider and logger are only dropped.
                _messageWindowProvider?.Dispose();
                _messageWindowProvider = null;
                _fb14ReportingRestConnector?.Dispose();
                _fb14ReportingRestConnector = null;
                _actionWithProgressProvider = null;
                _localizationProvider = null;
                _logger = null;
            }

            // Set even when disposing is false, so a later Dispose(true) would then skip the
            // cleanup.
            _disposed = true;
        }

        #region Data members

        private readonly IInternetConnectionValidator _internetConnectionValidator;
        private IActionWithProgressProvider _actionWithProgressProvider;
        private bool _disposed;
        private IFb14ReportingRestConnector _fb14ReportingRestConnector;
        private LocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private IMessageWindowProvider _messageWindowProvider;

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            // The public entry always takes the managed cleanup path.
            Dispose(true);
        }

        #endregion
    }
}
