/*
 * Builds a firmware compatibility query for the selected drive and uses it to fetch a list of
 * cloud firmware. LoadCloudFirmwareData finds the connected drive that is the selected drive and
 * downloads the compatibility definition for its machine build. When that definition has elements,
 * GetCloudFirmwareListByDrive fills each element's value from the drive's device info, its
 * parameters and a file read from the drive, then posts the query through Api.FirmwareList.
 * GetCloudFirmwareList opens the selection view on the UI thread for a drive already running the
 * selected firmware. UpdateDetails keeps the IsSelected flags in step with the chosen entry.
 */
using Core.Lib.BaseClass;
using Core.Lib.Constants;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.CyvoFen.Api;
using Core.CyvoFen.Client;
using Core.CyvoFen.Model.FirmwareDataModel;
using FirmwareManager.FirmwareLoader.Models;
using Unity;
using Unity.Resolution;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;

namespace FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader
{
    public partial class FirmwareUpdateCloudViewModel : BaseViewModel, IFirmwareUpdateCloudViewModel
    {
        /// <summary>
        /// Returns null for a null definition; otherwise it reads only Items[0], so the caller must
        /// ensure Items is non-empty and its Elements non-null.
        /// </summary>
        private FirmwareListResponse GetCloudFirmwareListByDrive(CompatibilityFirmware compatibilityFirmware, IUiDrive drive)
        {
            this.Logger.LogInformation("");
            FirmwarePOSTCompatibility firmwarePOSTCompatibility = null;
            if (compatibilityFirmware == null)
            {
                return null;
            }

            // The two filters are complementary, so each element of the first item falls into
            // exactly one group: device info or drive parameter.
            IEnumerable<ElementList> devInfoElements = compatibilityFirmware.Items[0].Elements.ToList<ElementList>().Where((ElementList x) => x.ParameterCategory == FirmwareConstants.DevInfoType);
            IEnumerable<ElementList> parameterElements = compatibilityFirmware.Items[0].Elements.ToList<ElementList>().Where((ElementList x) => x.ParameterCategory != FirmwareConstants.DevInfoType);
            // Asks for the first page of ten results; the machine build is its first
            // whitespace-separated token, as in LoadCloudFirmwareData.
            firmwarePOSTCompatibility = new FirmwarePOSTCompatibility
            {
                PageIndex = 1,
                PageSize = 10,
                FromServerId = drive.DeviceInfo.ServerId,
                MachineBuild = drive.DeviceInfo.MachineBuild.Split(new char[0])[0],
                Category = string.Empty,
                Env = "Prod"
            };
            Compatibilityitem compatibilityitem = new Compatibilityitem();
            List<Element> elementList = new List<Element>();

            foreach (ElementList devInfoElement in devInfoElements)
            {
                // The DriveInfo entry is looked up for every device-info element, but only
                // elements whose Env is "Prod" or empty are sent; a null entry gives a null Value.
                DevInfoCode devInfoCode = this.ParseEnum<DevInfoCode>(devInfoElement.EnumValue);
                DevInfo devInfo = (DevInfo)drive.DriveInfo[devInfoCode];
                if (devInfoElement.Env == "Prod" || string.IsNullOrEmpty(devInfoElement.Env))
                {
                    Element element = new Element();
                    element.Key = devInfoElement.Key;
                    element.Value = ((devInfo != null) ? devInfo.ToString() : null);
                    elementList.Add(element);
                }
            }

            foreach (ElementList parameterElement in parameterElements)
            {
                // The parts before and after the first dot become the two lookup keys, lowercased
                // with the invariant culture, so "Motor.Speed" is looked up as "motor" and
                // "speed".
                string[] array = parameterElement.EnumValue.Split(new char[] { '.' });
                // Parameters are fetched again for each element; a missing parameter set or a
                // failed lookup leaves parameterViewModel null, and the key is then sent with an
                // empty string.
                var driveParameters = this.DriveService.GetDriveParameters(drive.IpAddress, drive.SerialNumber);
                var parameterRoot = driveParameters?.Parameters;
                ParameterViewModel parameterViewModel = parameterRoot?.RecursiveGetParameter(array[0].ToLower(CultureInfo.InvariantCulture), array[1].ToLower(CultureInfo.InvariantCulture));
                Element element2 = new Element();
                element2.Key = parameterElement.Key;
                if (parameterViewModel == null)
                {
                    element2.Value = string.Empty;
                }
                else if (parameterViewModel.DriveParameterType == DriveParameterType.Numeric)
                {
                    element2.Value = parameterViewModel.Value?.ToString();
                }
                else if (parameterViewModel.DriveParameterType == DriveParameterType.Enumeration)
                {
                    element2.Value = parameterViewModel.DisplayValue;
                }
                else if (parameterViewModel.DriveParameterType == DriveParameterType.Text)
                {
                    element2.Value = parameterViewModel.Value?.ToString();
                }

                elementList.Add(element2);
            }

            compatibilityitem.Items = elementList.ToList<Element>();

            // The file bytes are decoded as UTF-8 and trailing NUL characters are trimmed before
            // whitespace, so the bytes of "abc \0\0" become "abc". That string is the only option;
            // with no file, Options is an empty array.
            byte[] fileContent = this.CcnpzlQHBg.ReadFileFromDrive(drive.IpAddress, drive.SerialNumber, "", "", false);
            if (fileContent != null)
            {
                string content = Encoding.UTF8.GetString(fileContent);
                content = content?.TrimEnd(new char[1])?.Trim() ?? string.Empty;
                compatibilityitem.Options = new string[] { content };
            }
            else
            {
                compatibilityitem.Options = Array.Empty<string>();
            }

            // The query always carries exactly one compatibility item, holding every element built
            // above.
            firmwarePOSTCompatibility.Compatibilities = new List<Compatibilityitem> { compatibilityitem }.ToArray();
            firmwarePOSTCompatibility.FirmwareTypes = new string[] { "" };

            this.Logger.LogInformation("OpenCloudFirmwareData");
            return this.Api.FirmwareList(firmwarePOSTCompatibility);
        }

        /// <summary>
        /// Only the first connected drive whose firmware version equals the selected firmware's
        /// version is handled; with no match, nothing changes. The select button is disabled before
        /// the token check, so an empty token returns with the button still disabled.
        /// </summary>
        private void GetCloudFirmwareList()
        {
            this.VIhHUoqfPF.Resolve<FirmwareLoaderTabSelectorViewModel>(Array.Empty<ResolverOverride>());
            DriveFirmwareLoaderViewModel driveFirmwareLoaderViewModel = DriveViewModel as DriveFirmwareLoaderViewModel;
            for (int i = 0; i < this.ConnectedDrives.Count; i++)
            {
                if (driveFirmwareLoaderViewModel.SelectedFirmware.Version == this.ConnectedDrives[i].FirmwareVersion)
                {
                    IsCloudSelectButtonEnabled = false;
                    // A separate DefaultApi is built with the configured base path, and it reuses
                    // the access token already held by this.Api.
                    DefaultApi apiInstance = new DefaultApi();
                    ClientConfiguration clientConfiguration = new ClientConfiguration();
                    clientConfiguration.BasePath = this.SettingsProvider.GetSetting("south-star.base-url");
                    apiInstance.Configuration = clientConfiguration;
                    apiInstance.Configuration.AccessToken = this.Api.Configuration.AccessToken;
                    if (string.IsNullOrEmpty(apiInstance.Configuration.AccessToken))
                    {
                        return;
                    }

                    // Invoke runs synchronously on the UI thread, so the captured i still holds
                    // the index of the matching drive when the selection view is shown.
                    Application.Current.Dispatcher.Invoke(delegate ()
                    {
                        this.ShowCloudFirmwareSelection(apiInstance, i);
                    });
                    return;
                }
            }
        }

        private void LocalizeContent()
        {
            VersionTitle = ihSpWXPQ6C.GetString("Machine_VersionTitle");
            RefreshButtonContent = ihSpWXPQ6C.GetString("Refresh_Button_Content");
            ReleaseDateTitle = ihSpWXPQ6C.GetString("Machine_ReleaseDateTitle");
            StatusTitle = ihSpWXPQ6C.GetString("Machine_StatusTitle");
            UserLoginInfo = ihSpWXPQ6C.GetString("LOGIN_INFO");
            FirmwareNameTitle = ihSpWXPQ6C.GetString("FIRMWARE_Name");
            CodeTitle = ihSpWXPQ6C.GetString("Code_Title");
            CloudFirmwareDownloadInfo = ihSpWXPQ6C.GetString("CloudFirmware_Download_Info");
        }

        /// <summary>
        /// Has three outcomes: the service's list, an empty list when the definition has no items,
        /// or null when no drive matches, the definition or its elements are missing, or an
        /// exception occurs. This lets callers tell "nothing compatible" apart from a failure.
        /// </summary>
        private FirmwareListResponse LoadCloudFirmwareData()
        {
            FirmwareListResponse result = null;
            try
            {
                this.Logger.LogInformation("CreateCloudFirmwareData");
                DriveFirmwareLoaderViewModel driveFirmwareLoaderViewModel = this.DriveViewModel as DriveFirmwareLoaderViewModel;
                // The comparison is on references, so only the instance that is the selected drive
                // matches.
                List<IUiDrive> list = this.DriveService.GetAllConnectedDrives().Where((IUiDrive drive) => drive == driveFirmwareLoaderViewModel.SelectedDrive).ToList<IUiDrive>();
                if (list != null && list.Count > 0)
                {
                    IUiDrive drive2 = list[0];
                    string text = string.Empty;
                    string text2 = string.Empty;
                    if (!string.IsNullOrEmpty(drive2.DeviceInfo.MachineBuild))
                    {
                        // Splitting with an empty separator array splits on whitespace; the first
                        // token is the build sent to the service and the second is read when
                        // present, else left empty.
                        text = drive2.DeviceInfo.MachineBuild.Split(new char[0])[0];
                        text2 = drive2.DeviceInfo.MachineBuild.Split(new char[0]).ElementAtOrDefault(1) ?? string.Empty;
                    }

                    // When MachineBuild is empty, an empty build string is sent.
                    CompatibilityFirmware compatibilityFirmware = this.Api.DownloadFirmwareWithCompatibilities(text, null, true);
                    if (compatibilityFirmware != null && compatibilityFirmware.Items.Length != 0 && compatibilityFirmware.Items[0].Elements != null)
                    {
                        result = this.GetCloudFirmwareListByDrive(compatibilityFirmware, drive2);
                    }
                    else if (compatibilityFirmware != null && compatibilityFirmware.Items.Length == 0)
                    {
                        // An empty item list is returned here, rather than null, so it stays
                        // distinct from the failure cases.
                        result = new FirmwareListResponse { Items = new List<FirmwareResponse>() };
                    }
                    else
                    {
                        result = null;
                    }
                }
                else
                {
                    this.Logger.LogInformation("CreateCloudFirmwareData - Failed");
                    result = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the drive service, the API calls or the query builder is
                // logged with its message and turns into a null result.
                this.Logger.LogError("Failed to openCloudFirmwareData" + ex.Message);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// A null selection returns at once and leaves the button and the flags as they were.
        /// </summary>
        private void UpdateDetails(FirmwareCloudUpdate selectedFirmware)
        {
            if (selectedFirmware == null)
            {
                return;
            }

            IsCloudSelectButtonEnabled = true;
            ObservableCollection<FirmwareCloudUpdate> observableCollection = new ObservableCollection<FirmwareCloudUpdate>();
            for (int i = 0; i < this.oQIpBZEeZq.Count; i++)
            {
                // Every entry whose Version equals the selected one is flagged, so duplicate
                // versions are all marked selected; all other entries are cleared.
                if (this.oQIpBZEeZq[i].Version == selectedFirmware.Version)
                {
                    this.oQIpBZEeZq[i].IsSelected = true;
                }
                else
                {
                    this.oQIpBZEeZq[i].IsSelected = false;
                }

                observableCollection.Add(this.oQIpBZEeZq[i]);
            }

            // A new collection holding the same entries, in the same order, replaces
            // CloudFirmwareDetails rather than editing the old one in place.
            CloudFirmwareDetails = observableCollection;
        }
    }
}
