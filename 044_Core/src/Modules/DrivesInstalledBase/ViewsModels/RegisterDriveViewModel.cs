/*
 * Holds the serial number of one attached drive and writes it into a loaded registration web page.
 * Each attach call first clears the previous drive and serial, then reads the serial from the
 * drive the service returns. UpdateAndValidateDriveNumber acts only when the page address equals
 * the configured registration address. It then fills the configured element with the serial and
 * clicks the first element whose type and name match the settings. Dispose clears the drive and
 * drops the service and settings, so RegistrationSiteUrl throws after disposal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Properties;

namespace Core.Modules.DrivesInstalledBase.ViewsModels
{
    public class RegisterDriveViewModel : IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Currently attached drive; null after detach, or when the service supplied no drive.
        /// </summary>
        private IUiDrive _driveReference;
        /// <summary>
        /// Serial read from the attached drive; while it is empty or null the page update still
        /// writes empty text but no validation click happens.
        /// </summary>
        private string _serialNumber;
        private IDriveService _driveService;
        private bool _disposedValue;
        private ICoreSettings _settings;
        private bool _isBluetoothDrive;

        #endregion

        #region Constructor, destructor

        [ExcludeFromCodeCoverage]
        public RegisterDriveViewModel(IDriveService driveService, ICoreSettings settings)
        {
            // Starts empty so nothing is validated before a drive with a serial is attached.
            _serialNumber = string.Empty;

            _settings = settings;
            _driveService = driveService;
        }
        #endregion

        #region Properties

        public bool IsBluetoothDrive
        {
            get => _isBluetoothDrive;
            set => _isBluetoothDrive = value;
        }

        public Uri RegistrationSiteUrl
        {
            get
            {
                // A null or empty setting yields null, which makes the comparison in
                // IsInRegistrationSite throw and so return false.
                if (string.IsNullOrEmpty(_settings.DriveRegistrationSiteUrl))
                    return null;

                return new Uri(_settings.DriveRegistrationSiteUrl);
            }
        }


        #endregion

        #region Methods

        [ExcludeFromCodeCoverage]
        public void AttachToBluetoothDrive(int channel, int node)
        {
            // Detaching first means a drive without serial info leaves the serial empty instead of
            // keeping the previous drive's value.
            DetachDrive();
            _driveReference = _driveService.AttachedBluetoothDrive;

            // Null when no drive is available or it reports no serial; the early return then keeps
            // the serial cleared by DetachDrive.
            var info = _driveReference?.GetDeviceInfo(DevInfoCode.SERIAL);
            if (info == null)
                return;

            _serialNumber = (string) info.ValueString;
        }

        [ExcludeFromCodeCoverage]
        public void AttachToDrive(int channel, int node)
        {
            DetachDrive();

            _driveReference = _driveService.GetDrive(channel, node);

            var info = _driveReference?.GetDeviceInfo(DevInfoCode.SERIAL);
            if (info == null)
                return;

            _serialNumber = (string) info.ValueString;
        }

        [ExcludeFromCodeCoverage]
        public void DetachDrive()
        {
            _serialNumber = string.Empty;
            _driveReference = null;
        }

        /// <summary>
        ///     Entsorgung
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Dispose()
        {
            // Entsorgt das Component-Objekt
            Dispose(true);
        }

        [ExcludeFromCodeCoverage]
        public void UpdateAndValidateDriveNumber(mshtml.HTMLDocument document)
        {
            if (document == null)
                return;

            // Filling runs before validation so the click happens with the serial already in the
            // page.
            if (IsInRegistrationSite(document))
            {
                UpdateInputValuesOnWebSite(document);
                ValidateInputValuesOnWebSite(document);
            }
        }
        #endregion

        #region Destructor, disposal

        /// <summary>
        /// </summary>
        /// <param name="disposing"></param>
        [ExcludeFromCodeCoverage]
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless; the flag is set even when disposing is false.
            if (_disposedValue)
                return;

            if (disposing)
            {
                // entsorgen Sie hier alle verwalteten Komponenten
                DetachDrive();
                _driveService = null;
                _settings = null;
            }

            _disposedValue = true;
        }

        #endregion
        #region internal methods



        /// <summary>
        ///     überprüft, ob die aktuell geladene Site eine Registationssite ist
        /// </summary>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        private bool IsInRegistrationSite(mshtml.HTMLDocument document)
        {
            if (document == null)
                return false;
            try
            {
                return new Uri(document.url).AbsoluteUri == RegistrationSiteUrl.AbsoluteUri;
            }
            catch
            {
                return false;
            }
        }

        [ExcludeFromCodeCoverage]
        private void ValidateInputValuesOnWebSite(mshtml.HTMLDocument document)
        {
            if (document == null)
                return;

            if (string.IsNullOrEmpty(_serialNumber))
                return;

            if (string.IsNullOrEmpty(_settings.ValidationButtonHtmlElementName))
                return;

            if (string.IsNullOrEmpty(_settings.ValidationButtonHtmlElementType))
                return;

            var tags = document.getElementsByTagName("");

            foreach (mshtml.IHTMLElement item in tags)
            {
                if (item == null)
                    continue;

                var elementType = item.getAttribute("", 0);
                // Case-insensitive comparison; a missing attribute gives null, which never equals
                // the non-empty setting, so that element is skipped.
                if (string.Compare(elementType?.ToString(), _settings.ValidationButtonHtmlElementType, true) != 0)
                    continue;

                var elementName = item.getAttribute("", 0);
                if (string.Compare(elementName?.ToString(), _settings.ValidationButtonHtmlElementName, true) != 0)
                    continue;

                item.click();
                // Stops after the first match, so at most one element is clicked.
                break;
            }
        }

        [ExcludeFromCodeCoverage]
        private void UpdateInputValuesOnWebSite(mshtml.HTMLDocument document)
        {
            if (document == null)
                return;

            // With no element id configured nothing is written; a missing element likewise ends
            // the update without error.
            if (!string.IsNullOrEmpty(_settings.SerialNumberHtmlElementId))
            {
                var element = document.getElementById(_settings.SerialNumberHtmlElementId);

                if (element == null)
                    return;
                // The fallback writes empty text when the drive reported a null serial.
                element.innerText = _serialNumber ?? string.Empty;

            }
        }
        #endregion
    }
}
