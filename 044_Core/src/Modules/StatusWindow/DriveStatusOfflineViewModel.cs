/*
 * Loads a drive's status from a saved XML file instead of a live drive, and fills the base view
 * model's status lists from it. LoadMessages is the entry point: it clears the lists, remembers
 * the file's folder, reads the file into a list of device info entries through FillDeviceInfos,
 * and builds DriveProperties from a few of those entries. ReadItem looks up codes in that same
 * list, so it returns null until a load has succeeded. ReadLicenseInformation reads a licence file
 * from the remembered folder. Dispose clears the list and releases the XML provider.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.Xml;
using Core.Modules.StatusWindow.View;
using Core.Modules.StatusWindow.ViewModel;

namespace Core.Modules.StatusWindow
{
    internal class DriveStatusOfflineViewModel : DriveStatusBaseViewModel, IViewModel
    {
        #region Private Variables

        // The drive adapter keys of the option and embedded lists (as the online view reads them)
        // and the licence file of the drive's stored files.
        private const string XmlLocalSettingsOptionsPath = "OptionsNames";
        private const string XmlOptionsStatusPath = "DriveOptionsStatusNames";
        private const string XmlOptionPath = "DriveEmbeddedStatusFilteredNames";
        private const string XmlEmbeddedOptionsPath = "DriveEmbeddedStatusNames";
        private const string XmlLicenseInformationFilename = "LicenseInformation.xml";

        /// <summary>
        /// All path and file access goes through this System.IO.Abstractions file system, so it can
        /// be substituted for another one.
        /// </summary>
        private readonly IFileSystem m_FileSystem;

        /// <summary>
        /// Holds the folder of the last file passed to LoadMessages. ReadLicenseInformation looks
        /// for the licence file here and returns empty while this is null or empty.
        /// </summary>
        private string m_iFileStoragePath;
        /// <summary>
        /// Holds the entries read from the last loaded file. It is null before any load, or when
        /// the provider returns null, and ReadItem then returns null.
        /// </summary>
        private List<DevInfoEntry> m_DeviceInfoEntries;
        private DriveProperties m_DriveProperties;
        /// <summary>
        /// This is not readonly because Dispose sets it to null after disposing it.
        /// </summary>
        private IXmlDataProvider m_XmlFileProvider;

        #endregion

        public DriveStatusOfflineViewModel(StatusInfoView statusView, ILocalizationProvider localizationProvider, ICustomLogger logger,
            IDriveAdapterContainer driveAdapterContainer, IFileSystem fileSystem, IXmlDataProvider xmlFileProvider)
            : base(statusView, localizationProvider, logger, driveAdapterContainer)
        {
            m_FileSystem = fileSystem;
            m_XmlFileProvider = xmlFileProvider;
        }

        #region Properties

        /// <summary>
        /// Starts empty, and nothing in this class sets it.
        /// </summary>
        public string SerializedState { get; } = string.Empty;

        protected override DriveProperties DriveProperties
        {
            get { return m_DriveProperties; }
        }

        #endregion


        #region Public Methods

        /// <inheritdoc />
        public bool LoadMessages(string filepath)
        {
            // This runs before any check, so the lists are cleared even when the load fails below.
            ClearStatusLists();
            // The folder is stored before the file's existence is checked, so later licence
            // lookups use this folder even if the file turns out to be missing.
            m_iFileStoragePath = m_FileSystem.Path.GetDirectoryName(filepath);
            m_DriveProperties = CreateDriveProperties(filepath);
            // This is false when the file is missing or reads as null, and the status lists are
            // then not rebuilt.
            if (m_DriveProperties == null)
            {
                return false;
            }

            // Show records
            ProductItems = CreateStatusDevices(ReadProductInfoCodes());
            ProductItemsAll = CreateStatusDevices(ReadProductInfoMoreCodes());
            ApplicationItems = CreateStatusDevices(ReadApplicationInfoCodes());
            // The option and embedded lists use the adapter keys declared above, while the product
            // and application lists use their own readers.
            OptionItems = CreateStatusDevices(ReadCodes(XmlLocalSettingsOptionsPath));
            OptionItemsAll = CreateStatusDevices(ReadCodes(XmlOptionsStatusPath));
            EmbeddedItems = CreateStatusDevices(ReadCodes(XmlOptionPath));
            EmbeddedItemsAll = CreateStatusDevices(ReadCodes(XmlEmbeddedOptionsPath));
            // which panels are needed for the cut outs?
            SelectVisiblePanels();

            // Application Additional info is not available in offline status view
            statusView.ApplicationMoreVisibility = Visibility.Hidden;

            // Disable drive information as we have local data
            statusView.DriveName.Visibility = Visibility.Hidden;

            // hide all device info widgets
            statusView.SetName.Visibility = Visibility.Hidden;
            statusView.dateTimeEditBox.Visibility = Visibility.Hidden;
            statusView.SetTime.Visibility = Visibility.Hidden;

            return true;
        }

        /// <summary>
        /// Read Drive Info from xml file.
        /// </summary>
        protected internal DriveProperties CreateDriveProperties(string filePath)
        {
            DriveProperties driveProperties;

            // This also replaces m_DeviceInfoEntries, which ReadItem uses later.
            if (!FillDeviceInfos(filePath))
            {
                return null;
            }

            driveProperties = new DriveProperties();

            // Type number
            DevInfoEntry deviceInfoEntry = m_DeviceInfoEntries.FirstOrDefault(o => o.InfoCode == DevInfoCode.PRD_TYPE);
            if (deviceInfoEntry != null)
            {
                // The same trimmed type string feeds both Kind and ProductFamily, and a null
                // ValueString gives null for both.
                driveProperties.Kind = deviceInfoEntry.ValueString?.Trim();
                driveProperties.ProductFamily = deviceInfoEntry.ValueString?.Trim();
            }

            // System Software version
            deviceInfoEntry = m_DeviceInfoEntries.FirstOrDefault(o => o.InfoCode == DevInfoCode.SW_VERSION_FW);
            if (deviceInfoEntry != null)
            {
                driveProperties.SystemSoftwareVersion = deviceInfoEntry.ValueString?.Trim();
            }

            // Firmware version
            deviceInfoEntry = m_DeviceInfoEntries.FirstOrDefault(o => o.InfoCode == DevInfoCode.PRD_LOADING_PACKAGE);
            if (deviceInfoEntry != null)
            {
                driveProperties.LoadingPackageVersion = deviceInfoEntry.ValueString?.Trim();
            }

            // Safety module version
            deviceInfoEntry = m_DeviceInfoEntries.FirstOrDefault(o => o.InfoCode == DevInfoCode.SAFETY_MODULE_VERSION);
            if (deviceInfoEntry != null)
            {
                // The raw Value is parsed through its string form. For example, 12 or "12" give
                // 12, while "1.2", "-1" or a null Value fail to parse and leave
                // SafetyModuleVersion unset.
                if (uint.TryParse(deviceInfoEntry.Value?.ToString(), out uint safetyModuleVersion))
                {
                    driveProperties.SafetyModuleVersion = safetyModuleVersion;
                }
            }
            return driveProperties;

        }

        protected internal bool FillDeviceInfos(string filepath)
        {
            // The file is checked first, so a missing file returns false without calling the
            // provider.
            if (!m_FileSystem.File.Exists(filepath))
            {
                return false;
            }

            // The file must hold a serialized list of entries. Any other content gives whatever
            // the provider returns for it.
            m_DeviceInfoEntries = m_XmlFileProvider.LoadFromFile<List<DevInfoEntry>>(filepath);

            return m_DeviceInfoEntries != null;
        }

        protected internal override StatusDeviceItem ReadItem(DevInfoCode code)
        {
            if (m_DeviceInfoEntries == null) return null;
            DevInfoEntry deviceInfoEntry = m_DeviceInfoEntries.FirstOrDefault(o => o.InfoCode == code);

            if (null == deviceInfoEntry)
            {
                return null;
            }

            // The entry is wrapped in a DevInfo, whose KeyId is used both as the localization key
            // for the label and as the item's key. The value shown is the stored ValueString,
            // unchanged.
            DevInfo deviceInfo = new DevInfo(deviceInfoEntry.Value, deviceInfoEntry.ValueString, deviceInfoEntry.DisplayFormat, deviceInfoEntry.InfoCode);

            StatusDeviceItem statusDeviceItem = new StatusDeviceItem
            {
                Text = GetLanguageText(deviceInfo.KeyId),
                Value = deviceInfo.ValueString,
                KeyId = deviceInfo.KeyId
            };

            return statusDeviceItem;
        }

        #endregion

        #region Dispose


        /// <summary>
        /// The cleanup runs whatever the disposing flag is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_DeviceInfoEntries != null)
            {
                m_DeviceInfoEntries.Clear();
            }

            // The null check makes a second Dispose call skip the provider, because the first call
            // sets it to null.
            if (m_XmlFileProvider != null)
            {
                m_XmlFileProvider.Dispose();
                m_XmlFileProvider = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        protected override string ReadLicenseInformation()
        {
            string filePath;
            string licenseFileName;

            if (string.IsNullOrEmpty(this.m_iFileStoragePath))
            {
                return string.Empty;
            }

            filePath = m_FileSystem.Path.Combine(m_iFileStoragePath, XmlLicenseInformationFilename);
            if (this.m_FileSystem.File.Exists(filePath) == false)
            {
                return String.Empty;
            }

            try
            {
                byte[] xmlContent = this.m_FileSystem.File.ReadAllBytes(filePath);
                // The bytes are decoded as ASCII. NUL characters are trimmed from both ends first,
                // then whitespace. For example, " abc \0\0" becomes " abc " and then "abc".
                licenseFileName = xmlContent == null
                    ? string.Empty
                    : (System.Text.Encoding.ASCII.GetString(xmlContent))?.Trim(new char[] { '\0' })?.Trim();
                if (null == licenseFileName)
                {
                    licenseFileName = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Any read or decode failure is logged and gives an empty name, so the exception
                // does not reach the caller.
                this.Logger.Error("Error reading license file [LicenseInformation.xml]: " + ex.Message);
                licenseFileName = string.Empty;
            }

            return licenseFileName;
        }
    }
}
