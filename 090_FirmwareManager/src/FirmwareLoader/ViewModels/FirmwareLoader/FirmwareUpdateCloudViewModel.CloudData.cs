/*
 * Fills the cloud firmware list of this view model, either with four fixed sample rows or from the
 * cloud firmware list, and sets the flags, message and icon that choose between the list, a login
 * prompt and an information message. When the cloud offers exactly one version equal to the
 * selected drive's, the drive is marked up to date in the related DriveFirmwareLoaderViewModel and
 * its drive list. The token stored by SetBearerToken later decides whether the fetching message
 * appears. VerifyCertificate splits a downloaded file into a marker, a 16-byte block and a
 * payload, checks them and saves the decoded payload.
 */
namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Models;
    using Core.CyvoFen.Model.FirmwareDataModel;
    using Core.Lib.ViewModel;
    using Core.CyvoFen.Api;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Core.Modules.HelpAbout.ViewModel;
    using Core.Interfaces;
    using FirmwareManager.Common.Providers;
    using Unity;

public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel
    {
        /// <summary>
        /// Populates the firmware details.
        /// </summary>
        public void PopulateCloudFirmwareDummyData()
        {
            // A new collection is built and assigned whole, so CloudFirmwareDetails gets a new
            // collection on each call rather than having rows added to the old one.
            var firmwareDetails = new ObservableCollection<FirmwareCloudUpdate>();

            // Rows 0 to 3 differ only in the number appended to version and size, e.g. "Version 2"
            // and "Size 2", and the status text holds the current time in invariant culture.
            for (int i = 0; i < 4; i++)
            {
                firmwareDetails.Add(new FirmwareCloudUpdate
                {
                    IsSelected = false,
                    FirmwareName = "Drive X",
                    FirmwareVersion = "Version " + i.ToString(),
                    FirmwareStatus = DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    FirmwareSize = "Size " + i.ToString(),
                    FirmwareSelectedDate = string.Empty,
                    FirmwareFileLocation = "PATH",
                    FirmwareApplicableFor = ihSpWXPQ6C["DownloadReady"].ToString(),
                    FirmwarePrdNo = ihSpWXPQ6C["FW_Status"].ToString(),
                });
            }

            // Sample data counts as available, so the list flag is set and the user information
            // flag cleared.
            CloudFirmwareDetails = firmwareDetails;
            IsFirmwaresAvailable = true;
            IsUserInfoSeen = false;
        }

        /// <summary>
        /// Populates the firmware details.
        /// </summary>
        public void PopulateDataFromCloud(DefaultApi instance, string product = null)
        {
            Logger.LogInfo("PopulateDataFromCloud: started");

            // Without a settings provider or an API instance nothing is changed and only the start
            // and end log lines are written.
            if (SettingsProvider != null && instance != null)
            {
                DriveFirmwareLoaderViewModel driveFirmwareVM = null;

                // A null or empty product keeps whatever product the filter already holds.
                if (!string.IsNullOrEmpty(product))
                {
                    Filter.Product = product;
                }

                if (DriveViewModel != null)
                {
                    driveFirmwareVM = DriveViewModel as DriveFirmwareLoaderViewModel;
                }

                // When DriveViewModel is missing or not a DriveFirmwareLoaderViewModel the
                // predicate is false for every drive, so selectedDrive is null and the no-update
                // branch runs.
                IUiDrive selectedDrive = this.DriveService.GetAllConnectedDrives().FirstOrDefault<IUiDrive>(d => driveFirmwareVM != null && d.Equals(driveFirmwareVM.SelectedDrive));
                // An unmatched or disconnected drive shows the no-update message with the info
                // icon without asking the cloud for firmware.
                if (selectedDrive == null || !selectedDrive.IsConnected)
                {
                    IsUserLoginInfoSeen = false;
                    IsFirmwaresAvailable = false;
                    IsUserInfoSeen = true;
                    CloudFirmwareDownloadInfo = ihSpWXPQ6C["NoUpdateIsAvailable"].ToString();
                    CloudFWDownloadStatusIcon = "InfoIcon";
                }
                else
                {
                    // The list comes from GetCloudFirmwareList; the instance argument is used
                    // further down only for its access token.
                    FirmwareListResponse firmwareListResponse = GetCloudFirmwareList();
                    var firmwareDetails = new ObservableCollection<FirmwareCloudUpdate>();

                    // A null response and an empty item list both go to the else branch, where
                    // they are told apart.
                    if (firmwareListResponse != null && firmwareListResponse.Items != null && firmwareListResponse.Items.Count > 0)
                    {
                        foreach (FirmwareResponse firmwareResponse in firmwareListResponse.Items.ToList())
                        {
                            string firmwareSelectedDate = string.Empty;
                            DateTime firmwareStatusDate;
                            // An unparsable release date leaves the date text empty; a parsed one
                            // is converted to UTC before its short date is taken.
                            if (DateTime.TryParse(firmwareResponse.ReleaseDate, out firmwareStatusDate))
                            {
                                firmwareSelectedDate = firmwareStatusDate.ToUniversalTime().ToShortDateString();
                            }

                            string firmwareStatus = string.Empty;
                            // The drive version is compared from its first 'v' onward, so "Drive
                            // v1.2" becomes "v1.2" and must equal the cloud version string
                            // exactly, case included, for the row to read "Installed".
                            if (driveFirmwareVM != null && string.Equals(driveFirmwareVM.SelectedDriveVersion.Substring(driveFirmwareVM.SelectedDriveVersion.IndexOf('v')), firmwareResponse.Version._String))
                            {
                                firmwareStatus = "Installed";
                            }

                            firmwareDetails.Add(new FirmwareCloudUpdate
                            {
                                IsSelected = false,
                                FirmwareName = firmwareResponse.Product._String,
                                FirmwareVersion = firmwareResponse.Version._String,
                                FirmwareStatus = firmwareSelectedDate,
                                FirmwareSize = firmwareResponse.Size.ToString(),
                                FirmwareSelectedDate = firmwareStatus,
                                FirmwareFileLocation = "PATH",
                                FirmwareApplicableFor = firmwareResponse.Hardware + ", " + firmwareResponse.Variant,
                                FirmwareLocationId = firmwareResponse.Location._Id,
                                FirmwarePrdNo = ihSpWXPQ6C["FW_Status"].ToString(),
                                FirmwareChecksum = firmwareResponse.Checksum,
                                FirmwarePriority = firmwareResponse.Availability.ToString(),
                            });
                        }
                        CloudFirmwareDetails = firmwareDetails;

                        // Up-to-date marking needs exactly one cloud entry; with two or more
                        // entries nothing is marked even if one of them matches the drive's
                        // version.
                        if (driveFirmwareVM != null && CloudFirmwareDetails.Count == 1
                            && string.Equals(driveFirmwareVM.SelectedDriveVersion.Substring(driveFirmwareVM.SelectedDriveVersion.IndexOf('v')), CloudFirmwareDetails[0].FirmwareVersion))
                        {
                            driveFirmwareVM.CloudFirmwareVersion = driveFirmwareVM.DriveFirmwareVersion;
                            driveFirmwareVM.UpdateStatus = "UpToDate";

                            // Drive list rows are matched by serial number, and only the first
                            // match is updated.
                            List<DriveListUpdateAvailable> driveListUpdate = driveFirmwareVM.DriveListAvailable.Where<DriveListUpdateAvailable>(listDrive => listDrive.SerialNumber.Equals(selectedDrive.SerialNumber)).ToList<DriveListUpdateAvailable>();
                            if (driveListUpdate != null && driveListUpdate.Count > 0)
                            {
                                DriveListUpdateAvailable driveListItem = driveListUpdate[0];
                                if (driveListItem != null)
                                {
                                    driveListItem.UpdateStatus = "UpToDate";
                                }
                            }

                            // The selected list item is set separately from the row found by
                            // serial number.
                            driveFirmwareVM.SelectedDriveListItem.UpdateStatus = "UpToDate";
                        }

                        IsFirmwaresAvailable = true;
                        IsUserInfoSeen = false;
                        // The login prompt is shown alongside the list whenever the instance has
                        // no access token, even though firmware rows were returned.
                        IsUserLoginInfoSeen = string.IsNullOrEmpty(instance.Configuration.AccessToken);
                    }
                    else
                    {
                        IsUserLoginInfoSeen = false;
                        IsFirmwaresAvailable = false;
                        IsUserInfoSeen = true;

                        // A response with no items means no update (info icon), while a null
                        // response means the cloud data could not be read (error icon).
                        if (firmwareListResponse != null)
                        {
                            CloudFirmwareDownloadInfo = ihSpWXPQ6C["NoUpdateIsAvailable"].ToString();
                            CloudFWDownloadStatusIcon = "InfoIcon";
                        }
                        else
                        {
                            CloudFWDownloadStatusIcon = "ErrorIcon";
                            CloudFirmwareDownloadInfo = ihSpWXPQ6C["CloudDataUnavailable"].ToString();
                        }
                    }
                }
            }

            Logger.LogInfo("PopulateDataFromCloud: completed");
        }

        /// <summary>
        /// Resets the cloud firmware download information.
        /// </summary>
        public void ResetCloudFirmwareDownloadInfo()
        {
            // With no access token the current message and icon are left as they are; otherwise
            // the fetching message and info icon replace them.
            if (string.IsNullOrEmpty(Api.Configuration.AccessToken))
            {
                return;
            }
            CloudFirmwareDownloadInfo = ihSpWXPQ6C["CloudFetchingData"].ToString();
            CloudFWDownloadStatusIcon = "InfoIcon";
        }

        /// <summary>
        /// Sets the bearer token.
        /// </summary>
        /// <param name="token">The token.</param>
        public void SetBearerToken(string token)
        {
            // ResetCloudFirmwareDownloadInfo reads the token back from this same Api configuration
            // to decide whether to show the fetching message.
            Api.Configuration.AccessToken = token;
        }

        /// <summary>
        /// Subscribes to firmware download events.
        /// </summary>
        public void SubscribeToFirmwareDownloadEvents()
        {
            // The resolve runs before the event aggregator check, so XjlHY4kESY is set even when
            // no events get subscribed.
            this.XjlHY4kESY = this.VIhHUoqfPF.Resolve<SettingsViewModel>();
            if (this.EventAggregator != null)
            {
                // Download start, download end and upload-closed events go to three handlers; the
                // end handler is OnFirmwareDownloadEnded below.
                this.EventAggregator.GetEvent<LongRunningProcessStarted>().Subscribe(this.OnFirmwareDownloadStarted);
                this.EventAggregator.GetEvent<LongRunningProcessEnded>().Subscribe(this.OnFirmwareDownloadEnded);
                this.EventAggregator.GetEvent<FirmwareUploadClosedEvent>().Subscribe(this.OnFirmwareUploadClosed);
            }
        }

        /// <summary>
        /// Verifies the certificate.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="certPath">The cert path.</param>
        /// <returns>
        /// The decoded range.
        /// </returns>
        public string VerifyCertificate(string filePath, string certPath)
        {
            // The CA certificate is written to the firmware folder first and certPath is then
            // pointed at that file, so the certPath argument passed in is not used.
            WriteCertificateFile("CyvoFenCACert", GetFirmwareFolderPath(), "Certificates", "CyvoFenCACert.pem");
            certPath = GetFirmwareFolderPath() + "CyvoFenCACert.pem";
            var result = string.Empty;
            try
            {
                ICertificateUtil certUtil = new CertUtil();
                // Key size in bits becomes the marker length in bytes, e.g. a 2048-bit key gives a
                // 256-byte marker.
                var keySize = certUtil.GetKeySize(certPath) / 8;
                Byte[] certificateData = File.ReadAllBytes(filePath);
                Byte[] marker = new Byte[keySize];
                Byte[] signature = new Byte[16];
                // The file starts with the marker bytes, followed by a 16-byte block checked with
                // VerifyMarker, and the payload runs from there to the end of the file.
                Buffer.BlockCopy(certificateData, 0, marker, 0, keySize);
                signature = ExtractBlock(certificateData, keySize, signature, 0, 16, certUtil.VerifyMarker, null, null, null);
                // For a 1000-byte file and a 256-byte marker the payload is 1000 - 256 - 16 = 728
                // bytes, read from offset 272.
                int payloadLength = certificateData.Length - marker.Length - signature.Length;
                Byte[] payload = new Byte[payloadLength];
                // The payload check is given the certificate path and the marker bytes read above.
                payload = ExtractBlock(certificateData, keySize + 16, payload, 0, payloadLength, null, certUtil.VerifyData, certPath, marker);
                Byte[] decoded;
                string range;
                (decoded, range) = DecodePayload(payload, "Range");
                // The decoded payload is saved, and the value found under "Range" becomes the
                // return value.
                SaveDecodedPayload(decoded, range);
                result = range;
            }
            catch (Exception ex)
            {
                // Any failure, including a file shorter than the marker plus 16 bytes, is logged
                // and turns the result into an empty string.
                Logger.LogError("FirmwareApiValidationManager: VerifyCertificate Error" + ex.Message);
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Handles the firmware download ended.
        /// </summary>
        /// <param name="e">The Identifiable Event args.</param>
        internal void OnFirmwareDownloadEnded(IdentifiableEventArgs e)
        {
            // Unless DriveViewModel is a DriveFirmwareLoaderViewModel the event is ignored and
            // SetBusy(false) is not called.
            if (DriveViewModel != null)
            {
                DriveFirmwareLoaderViewModel driveFirmwareLoaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
                if (driveFirmwareLoaderViewModel != null)
                {
                    driveFirmwareLoaderViewModel.SkipAttentionLogic = true;
                    SetBusy(false);
                    FirmwareLoaderTabSelectorViewModel firmwareLoaderTabSelectorViewModel = driveFirmwareLoaderViewModel.ParentViewModel as FirmwareLoaderTabSelectorViewModel;
                    if (firmwareLoaderTabSelectorViewModel != null)
                    {
                        // The ongoing-download flag is cleared only when that view model's parent
                        // is a FirmwareLoaderTabSelectorViewModel.
                        firmwareLoaderTabSelectorViewModel.IsCloudDownloadOngoing = false;
                    }
                }
            }
        }
    }
}
