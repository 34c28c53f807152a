/*
 * Handles the print, upload, download and reload commands for safety settings, each setting
 * IsUiBlockingOperationOngoing before its work starts. Upload first needs the password window to
 * be confirmed.
 */
using System.Threading.Tasks;
using System.Windows;
using Core.Utils;
using SafetySetting2.Interfaces;
using Task = System.Threading.Tasks.Task;

namespace SafetySetting2.ViewModel;

partial class MainViewModel : ISafetySettingsViewModel
{
    private async Task PrintSafetySettings(object owner)
    {
        IsUiBlockingOperationOngoing = true;
        await PrintReport(owner as Window);
    }

    private async Task UploadSafetySettingsAsync(object owner)
    {
        // A declined confirmation returns before anything is started.
        if (!ShowPasswordWindow(owner))
        {
            return;
        }

        // The FSO type and version are refreshed only after the auto safety config check has
        // finished, and the tab title is updated last.
        IsUiBlockingOperationOngoing = true;
        await CheckAutoSafetyConfigAsync();
        await IoDisplayStatusViewModel.UpdateFsoTypeAndVersionAsync(true);
        UpdateSafetySettingsTabTitle(false, null);
    }

    private async Task DownloadSafetySettingsAsync(object owner)
    {
        IsUiBlockingOperationOngoing = true;
        // Task.Run moves the read off the UI thread, so the window stays responsive while it is
        // awaited.
        await Task.Run(ReadSafetyView);
    }

    private async Task ReloadSafetySettingsAsync()
    {
        IsUiBlockingOperationOngoing = true;
        await Task.Run(Read);
    }

    private async Task PrintReport(Window owner)
    {
        // When the active drive prevents long operations, nothing is printed, although the caller
        // has already set the blocking flag.
        if (InstanceContainer.ActiveDriveService.ActiveDrive.LongOperationPrevented())
        {
            return;
        }

        await _safetyPrinter.PrintReportOnlineAsync(
            owner,
            Channel,
            Node,
            IoDisplayStatusViewModel.FsoType,
            IoDisplayStatusViewModel.FsoRevision);
    }
}
