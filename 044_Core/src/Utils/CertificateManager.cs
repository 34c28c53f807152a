/*
 * Decides which connected drives to drop from a drive list based on certificate checks. The
 * settings come from secureInfo.ini, which the constructor loads.
 * RemoveEthernetDrivesBasedOnCertificate is the entry point. When the ini has no usable id, each
 * drive goes through the self-signed path (ShouldRemoveDrive). Otherwise the stored custom
 * certificate is looked up in the machine store. Each check may ask the user a Yes/No question,
 * and the answer comes back as a RemoveDriveType. That value, and the "message already shown"
 * flag, are passed by ref or kept in InstanceContainer, so one answer applies to every later drive
 * and the dialog appears once.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.IniParsing;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Properties;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using StoreName = System.Security.Cryptography.X509Certificates.StoreName;
using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Core.Utils
{
    public class CertificateManager : ICertificateManager
    {
        private const string QuoteCharacter = "\"";

        private readonly IApplicationFoldersProvider _applicationFoldersProvider;
        private readonly ICoreSettings _coreSettings;
        private readonly IIniFileHandler _dacEthSecureIniHandler;
        private readonly IFileSystem _fileSystem;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IMessageWindowService _messageWindowService;

        /// <summary>
        /// Maps the Yes and No results to their localized button captions, for every Yes/No dialog
        /// this class shows.
        /// </summary>
        private Dictionary<MessageBoxResult, string> _messageBoxParam;

        public CertificateManager(ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService,IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider, IIniFileHandler dacEthSecureIniHandler,ICoreSettings coreSettings)
        {
            _coreSettings = coreSettings;
            _messageBoxParam = new Dictionary<MessageBoxResult, string>
            {
                {MessageBoxResult.Yes, ApplicationResource.DialogWindows.ButtonYes},
                {MessageBoxResult.No, ApplicationResource.DialogWindows.ButtonNo}
            };
            _fileSystem = fileSystem;
            _applicationFoldersProvider = applicationFoldersProvider;
            _dacEthSecureIniHandler = dacEthSecureIniHandler;

            // If no file system is injected, the path stays null and the ini handler is asked to
            // load a null path.
            var addressIniFilePath = _fileSystem != null
         ? _fileSystem.Path.Combine(_applicationFoldersProvider?.PublicDocumentsDriveWare, "secureInfo.ini")
         : null;
            _dacEthSecureIniHandler?.LoadFileWithUnicodeEncoding(addressIniFilePath);
            _localizationProvider = localizationProvider;
            _messageWindowService = messageWindowService;
        }

        /// <summary>
        /// Returns the CN value of an X.509 subject, or the value of the first comma-separated part
        /// if there is no CN. For example, "O=Org, CN=\"Box\"" gives Box. A part without '=' has
        /// IndexOf -1, so the substring starts at 0 and the whole part is returned, e.g. "Device"
        /// gives Device.
        /// </summary>
        public static String? GetFormattedString(string? certificateSubject)
        {
            if (string.IsNullOrWhiteSpace(certificateSubject)) return null;
            string[] parts = certificateSubject.Split(',');
            string[] subParts = parts;
            for (int i = 0; i < subParts.Length; i++)
            {
                string subpart = subParts[i];
                // The first part containing "CN=" wins. Its text after the first '=' is returned,
                // so a leading space before "CN" does not matter.
                if (subpart.Contains("CN="))
                {
                    return RemoveQuotes(subpart.Substring(subpart.IndexOf("=") + 1, (subpart.Length) - (subpart.IndexOf("=") + 1)));
                }
            }
            if (parts is null) return null;
            if (parts.Length >= 1)
            {
                return RemoveQuotes(parts[0].Substring(parts[0].IndexOf("=") + 1, parts[0].Length - (parts[0].IndexOf("=") + 1)));
            }

            return null;
        }

        private static string RemoveQuotes(string value)
        {
            if (value.Contains(QuoteCharacter))
            {
                value = value.Replace(QuoteCharacter, "");
            }
            return value;
        }

        // To remove the Ethernet or HTTPS drive by parsing a certificate
        public void RemoveEthernetDrivesBasedOnCertificate(List<IUiDrive> drives, ref bool isCertificateErrorMessageShown, ref RemoveDriveType removeDriveType)
        {
            // Nothing is removed unless the connection option is Connect.
            if (InstanceContainer.ConnectionOptions != ConnectionEnum.Connect)
            {
                return;
            }

            string id = _dacEthSecureIniHandler.Get("Secure", "id");
            // A blank id, or "-1", means no custom certificate is configured. In that case only
            // the self-signed prompt logic decides.
            if (string.IsNullOrWhiteSpace(id) || id is "-1")
            {
                for (int i = 0; i < drives?.Count; i++)
                {
                    if (ShouldRemoveDrive(drives[i], ref removeDriveType))
                    {
                        drives.Remove(drives[i]);
                        // Stepping back keeps the loop on the element that moved into the removed
                        // slot.
                        i--;
                    }
                }
            }
            else
            {
                for (int i = 0; i < drives?.Count; i++)
                {
                    int? urlError = ((Core.Services.Drive)drives[i])?.URLError;
                    // Only drives reporting URL error 1002 go through the self-signed check in
                    // this branch. Other drives are left for the custom-certificate pass below.
                    if (urlError.HasValue && urlError.GetValueOrDefault() == 1002 && ShouldRemoveDrive(drives[i], ref removeDriveType))
                    {
                        drives.Remove(drives[i]);
                        i--;
                    }
                }
                Certificate certificate = new Certificate()
                {
                    IssuedTo = _dacEthSecureIniHandler.Get("Secure", "Issuedto"),
                    ExpiryDate = _dacEthSecureIniHandler.Get("Secure", "Expirydate"),
                    Thumbprint = _dacEthSecureIniHandler.Get("Secure", "Thumbprint")
                };
                for (int i = 0; i < drives?.Count; i++)
                {
                    DriveConnectionType driveConnectionType = DriveService.GetDriveConnectionType(drives[i]);

                    if (driveConnectionType is not DriveConnectionType.None)
                    {
                        // Once the flag is set, the store lookup and prompt are skipped, and the
                        // earlier removeDriveType is reused for the remaining drives. A
                        // certificate found in the store returns None without setting the flag, so
                        // the store is searched again for the next drive.
                        if (!isCertificateErrorMessageShown)
                        {
                            removeDriveType = GetDriveRemovalTypeBasedonCustomCertificate(certificate, ref isCertificateErrorMessageShown);
                        }
                        // Https removal drops only Https drives. Ethernet removal drops both Https
                        // and SecureEthernet drives. None keeps everything.
                        if (removeDriveType is RemoveDriveType.Https && driveConnectionType is DriveConnectionType.Https)
                        {
                            drives.Remove(drives[i]);
                            i--;
                        }
                        else if (removeDriveType is RemoveDriveType.Ethernet)
                        {
                            if (driveConnectionType is DriveConnectionType.Https or DriveConnectionType.SecureEthernet)
                            {
                                drives.Remove(drives[i]);
                                i--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the LocalMachine "My" store for a certificate whose subject CN and thumbprint
        /// match the ini values, both compared case-insensitively. A match returns None. When the
        /// certificate is missing, a prompt answered Yes returns Https. Every other path returns
        /// Ethernet: No, no prompt because a value is null or already shown, or an exception, which
        /// is shown in an information dialog.
        /// </summary>
        internal RemoveDriveType GetDriveRemovalTypeBasedonCustomCertificate(Certificate certificate, ref bool isCertificateErrorMessageShown)
        {
            X509Store? store = null;
            try
            {
                // Open the X509Store and search for the certificate
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);

                foreach (X509Certificate2 cert in store.Certificates)
                {
                    // If the certificate is present no drive is removed
                    if (certificate?.IssuedTo?.ToLower() == GetFormattedString(cert.Subject)?.ToLower() && certificate?.Thumbprint?.ToLower() == cert.Thumbprint?.ToLower())
                    {
                        return RemoveDriveType.None;
                    }
                }

                // If the certificate is not found in the store, ask the user
                if (certificate?.IssuedTo != null && (object)certificate?.Thumbprint != null && !isCertificateErrorMessageShown)
                {
                    isCertificateErrorMessageShown = true;
                    StringBuilder messageContent = new StringBuilder(Environment.NewLine);
                    string notAvailableMessage = _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.CertificateNotAvailable);
                    messageContent.AppendLine(notAvailableMessage);

                    _messageWindowService.ShowDialog(DialogType.YesNo, new DialogConfiguration(
                    messageContent.ToString(), _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.ConfirmationMessageCaption),
                    new Guid("b663cd9f-0934-4fbb-82fa-f410b7622fda"), MessageBoxButton.YesNo,
                    _messageBoxParam), tasks: null);

                    // The service exposes the answer through Result after ShowDialog returns, so
                    // it must be read right after this call.
                    if (_messageWindowService.Result == MessageBoxResult.Yes)
                    {
                        return RemoveDriveType.Https;
                    }
                }
            }
            catch (Exception ex)
            {
                _messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                    _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.ConfirmationMessageCaption),
                    $"{ex.Message}"
                    , new Guid("d06a7f0a-fc2f-4f54-addf-872a6fcbfed0"), MessageBoxButton.OK), tasks: null);
            }
            finally
            {
                // Close the X509Store
                store?.Dispose();
            }
            return RemoveDriveType.Ethernet;
        }

        /// <summary>
        /// Shows the self-signed certificate dialog with a "don't show again" checkbox and sets the
        /// global flag so it is not shown again. Answering No returns Https, and any other result
        /// returns None.
        /// </summary>
        internal RemoveDriveType GetDriveRemovalTypeBasedonSelfSignCertificate()
        {
            SubscribeForCheckBoxClickedEvent();
            InstanceContainer.IsSelfSignedCertificateErrorMessageShown = true;

            var messageContent = new StringBuilder(Environment.NewLine);
            string translation = _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.CertificateNotAvailableMessage);
            messageContent.AppendLine(translation);

            _messageWindowService.ShowDialog(DialogType.YesNo, new DialogConfiguration(
                messageContent.ToString(), _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.ConfirmationMessageTitle),
                new Guid("74efbf42-0ea0-4ef2-8ce5-edfd2238ad3f"), MessageBoxButton.YesNo,
                _messageBoxParam, checkBoxText: _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.DontShowAgainMessage),
                checkBoxHelpText: _localizationProvider.GetTranslation(ApplicationResource.NotificationMessages.connectionSettings.DontShowAgainTooltip)), tasks: null);
            if (_messageWindowService.Result == MessageBoxResult.No)
            {
                return RemoveDriveType.Https;
            }
            return RemoveDriveType.None;
        }

        private void SubscribeForCheckBoxClickedEvent()
        {
            // Unsubscribing first keeps one handler attached however many times the dialog is
            // shown.
            _messageWindowService.CheckBoxClicked -= CheckBoxClicked;
            _messageWindowService.CheckBoxClicked += CheckBoxClicked;
        }

        /// <summary>
        /// The service passes the checkbox state as the sender. Anything that is not a bool is
        /// treated as false, and the setting is saved straight away.
        /// </summary>
        private void CheckBoxClicked(object _, EventArgs __)
        {
            var argument = _ as bool?;
            _coreSettings.DontRemindSelfSignedCertificateNotification = argument ?? false;
            _coreSettings.Save();
        }
        /// <summary>
        /// Returns true only for an Https drive when the current removal decision is Https. Drives
        /// with type None or SecureEthernet return early, without prompting. Other types can
        /// trigger the one-time prompt but are never removed here.
        /// </summary>
        private bool ShouldRemoveDrive(IUiDrive drive, ref RemoveDriveType removeDriveType)
        {
            DriveConnectionType driveConnectionType = DriveService.GetDriveConnectionType(drive);
            if (driveConnectionType == DriveConnectionType.None)
            {
                return false;
            }
            if (driveConnectionType is DriveConnectionType.SecureEthernet)
            {
                return false;
            }
            // The prompt runs at most once per session, and not at all if the user chose not to be
            // reminded. Its answer is written through the ref parameter, so it applies to later
            // drives.
            if (!InstanceContainer.IsSelfSignedCertificateErrorMessageShown && !_coreSettings.DontRemindSelfSignedCertificateNotification)
            {
                removeDriveType = GetDriveRemovalTypeBasedonSelfSignCertificate();
            }
            if (driveConnectionType is DriveConnectionType.Https)
            {
                if (removeDriveType is RemoveDriveType.Https)
                {
                    return true;
                }
                // A kept Https drive is flagged through SpecialIconType instead of being removed.
                drive.DriveProperties.SpecialIconType = "True";
            }

            return false;
        }
    }
}
