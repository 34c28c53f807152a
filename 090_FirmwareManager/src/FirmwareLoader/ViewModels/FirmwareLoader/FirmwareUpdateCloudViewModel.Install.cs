/*
 * Installs a firmware update picked from a cloud list. It walks the drive view model's child view
 * models, shows staged progress, fills package metadata, downloads the firmware bytes off the UI
 * thread, writes them to the temp folder, then fetches a certificate and verifies the file against
 * it. On a failed download or verification it resets the selection and stops. On success it points
 * the file selector at the verified file, deletes the local certificate and hands off to
 * LoadSelectedFirmware.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using FirmwareManager.Common;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader;

public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel, IDisposable
{
    /// <summary>
    /// Moves the bar through three random values in rising ranges (Next's upper bound is exclusive,
    /// so 11–24, 26–54, then 66–74), pausing 500 ms after each, about 1.5 seconds in all, starting
    /// above the 10 set before the call.
    /// </summary>
    private static async Task LoadDescription(FirmwareLoaderTabSelectorViewModel firmwareTabSelectorViewModel)
    {
        firmwareTabSelectorViewModel.SetLoadingProgressBar(randomGenerator.Next(11, 25));
        await Task.Delay(500);

        firmwareTabSelectorViewModel.SetLoadingProgressBar(randomGenerator.Next(26, 55));
        await Task.Delay(500);

        firmwareTabSelectorViewModel.SetLoadingProgressBar(randomGenerator.Next(66, 75));
        await Task.Delay(500);
    }

    /// <summary>
    /// Being async void, callers cannot await it, and an exception after an await surfaces on the
    /// synchronization context.
    /// </summary>
    public async void InstallFirmwareUpdate()
    {
        string certificateFile = Path.GetTempPath() + "CERTIFICATE_FILE";
        TempOutputDir = Path.GetTempPath();

        // Each "as" cast must succeed; a null result fails at the next member access.
        var driveViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
        var packageSelectorViewModel = driveViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
        var packageFileSelectorViewModel = packageSelectorViewModel.PackageFileSelectorViewModel as PackageFileSelectorViewModel;
        var fileSelectorViewModel = packageFileSelectorViewModel.FileSelectorViewModel as FileSelectorViewModel;
        var packageDetailsViewModel = packageSelectorViewModel.PackageDetailsViewModel as PackageDetailsViewModel;
        var firmwareTabSelectorViewModel = driveViewModel.FirmwareLoaderTabSelectorViewModel as FirmwareLoaderTabSelectorViewModel;

        firmwareTabSelectorViewModel.SetLoadingProgressBar(10);
        fileSelectorViewModel.IsSelectClicked = true;
        firmwareTabSelectorViewModel.IsFirmwareDisplayTextVisible = true;

        EventAggregator.GetEvent<LongRunningProcessStarted>().Publish(new IdentifiableEventArgs(Guid.NewGuid()));

        await LoadDescription(firmwareTabSelectorViewModel);

        UpdatePackageDetails(packageSelectorViewModel, packageDetailsViewModel);

        var metadata = packageDetailsViewModel.PackageMetadataViewModel as FirmwareMetadataViewModel;
        // SelectedItem's code and version are used only when both metadata fields are empty.
        if (string.IsNullOrEmpty(metadata.DriveType) && string.IsNullOrEmpty(metadata.FirmwareVersion))
        {
            packageDetailsViewModel.SetFirmwareMetadata(SelectedItem.Code, SelectedItem.Version);
        }

        // A null result means the download failed, so the UI is reset and the long-running process
        // is ended.
        var firmwareData = await Task.Run(() => DownloadFirmware());
        if (firmwareData == null)
        {
            ResetFirmwareSelection(fileSelectorViewModel, firmwareTabSelectorViewModel);
            EventAggregator.GetEvent<LongRunningProcessEnded>().Publish(new IdentifiableEventArgs(Guid.NewGuid()));
            return;
        }

        // For code "A1" and version "2.0" this gives "A1_2.0.pdf"; GetTempPath ends with a
        // separator, so plain concatenation forms a valid path.
        string pdfFile = SelectedItem?.Code + "_" + SelectedItem?.Version + ".pdf";
        File.WriteAllBytes(TempOutputDir + pdfFile, firmwareData);
        DownloadCertificate("CERTIFICATE_REMOTE_FOLDER", Path.GetTempPath(), "CERTIFICATE_REMOTE_FILE", "CERTIFICATE_FILE");

        // An empty or null name means verification failed.
        verifiedFirmwareFile = VerifyCertificate(TempOutputDir + pdfFile, certificateFile);
        string firmwareFolder = Path.Combine(TempOutputDir, "FIRMWARE_FOLDER");

        EventAggregator.GetEvent<LongRunningProcessEnded>().Publish(new IdentifiableEventArgs(Guid.NewGuid()));

        if (string.IsNullOrEmpty(verifiedFirmwareFile))
        {
            ResetFirmwareSelection(fileSelectorViewModel, firmwareTabSelectorViewModel);
            EventAggregator.GetEvent<LongRunningProcessEnded>().Publish(new IdentifiableEventArgs(Guid.NewGuid()));
            return;
        }

        fileSelectorViewModel.FilePath = Path.Combine(firmwareFolder, verifiedFirmwareFile);

        // The certificate is deleted only on the success path.
        if (File.Exists(certificateFile))
        {
            File.Delete(certificateFile);
        }

        await LoadSelectedFirmware(firmwareTabSelectorViewModel, fileSelectorViewModel, packageDetailsViewModel);
    }
}
