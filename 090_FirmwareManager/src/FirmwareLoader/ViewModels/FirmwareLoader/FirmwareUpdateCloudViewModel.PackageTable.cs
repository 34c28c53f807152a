/*
 * Refreshes the cloud package list and fills the package table while driving a staged loading
 * progress bar. RefreshAndSelectPackageFromCloud walks from the drive view model to the tab
 * selector, file selector and package details view models. It only acts when the selected tab
 * index is not 0. It then publishes a long-running-process start event and awaits
 * RefreshLatestPackageFromCloud, then PopulateTableWithPackages, which publishes an end event.
 * Last, it checks compatibility of the selected firmware.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.CyvoFen.Helpers;
using Core.Onboarding.Models.Firmware;
using FirmwareManager.Common;
using FirmwareManager.Common.Models;
using FirmwareManager.FirmwareLoader.Models;
using System;
using System.Threading.Tasks;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
    public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel
    {
        /// <summary>
        /// Being async void, callers cannot await it.
        /// </summary>
        public async void RefreshAndSelectPackageFromCloud()
        {
            // Each cast expects that concrete type, since as yields null otherwise.
            var driveFirmwareVM = DriveViewModel as DriveFirmwareLoaderViewModel;
            var packageSelectorVM = driveFirmwareVM.PackageSelectorViewModel as PackageSelectorViewModel;
            var packageFileSelectorVM = packageSelectorVM.PackageFileSelectorViewModel as PackageFileSelectorViewModel;
            var fileSelectorVM = packageFileSelectorVM.FileSelectorViewModel as FileSelectorViewModel;
            var packageDetailsVM = packageSelectorVM.PackageDetailsViewModel as PackageDetailsViewModel;
            var firmwareTabSelectorVM = driveFirmwareVM.FirmwareLoaderTabSelectorViewModel as FirmwareLoaderTabSelectorViewModel;

            if (firmwareTabSelectorVM.SelectedTabIndex != 0)
            {
                firmwareTabSelectorVM.SetLoadingProgressBar(0);
                // Stays true until PopulateTableWithPackages resets it.
                fileSelectorVM.IsSelectClicked = true;
                EventAggregator.GetEvent<LongRunningProcessStarted>().Publish(new IdentifiableEventArgs(Guid.NewGuid()));
                await RefreshLatestPackageFromCloud(firmwareTabSelectorVM);
                await PopulateTableWithPackages(firmwareTabSelectorVM, fileSelectorVM, packageDetailsVM);
                firmwareTabSelectorVM.IsFirmwareDisplayTextVisible = true;
                var packageSelectorModel = packageSelectorVM.PackageSelectorModel;
                packageSelectorModel.CheckCompatibilityAndDeviceCustomization(packageSelectorModel.SelectedFirmware);
            }
        }

        private async Task PopulateTableWithPackages(FirmwareLoaderTabSelectorViewModel firmwareTabSelectorVM, FileSelectorViewModel fileSelectorVM, PackageDetailsViewModel packageDetailsVM)
        {
            // Random.Next excludes the upper bound, so the bar shows 76 to 89. After 500 ms it
            // shows 100, and after another 500 ms it resets to 0.
            firmwareTabSelectorVM.SetLoadingProgressBar(_random.Next(76, 90));
            await Task.Delay(500);
            firmwareTabSelectorVM.SetLoadingProgressBar(100);
            await Task.Delay(500);
            fileSelectorVM.IsSelectClicked = false;
            EventAggregator.GetEvent<LongRunningProcessEnded>()
                .Publish(new IdentifiableEventArgs(Guid.NewGuid()));
            packageDetailsVM.IsPackageLoaded = true;
            firmwareTabSelectorVM.SetLoadingProgressBar(0);
        }
    }
}
