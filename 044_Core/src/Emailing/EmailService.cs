/*
 * Collects a recipient, a translated subject, extra attachment paths and key/value log entries,
 * then composes them with the logger's file into one e-mail definition and tries to send it. When
 * there is no connection, or the sender fails or throws, the definition is kept and a Yes/No
 * dialog is shown. Answering Yes writes the definition as a package into the offline e-mails
 * folder. The setters and the attach and log calls must come before SendEmail, which clears
 * everything collected at its end, whatever the outcome.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using Core.Lib.Emailing;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.UserControls.MessageWindowServices;

namespace Core.Emailing
{
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Entries from LogCustomInfo that are handed to the builder; keys must be unique within
        /// one send cycle.
        /// </summary>
        private readonly IDictionary<string, string> _customLogData;
        private readonly IApplicationFoldersProvider m_ApplicationFoldersProvider;
        private readonly IList<string> m_AttachmentPaths;
        private readonly IEmailBuilder m_EmailBuilder;
        private readonly IEmailSender m_EmailSender;
        private readonly IEmailZipSerializer m_EmailZipSerializer;
        private readonly IFileSystem m_FileSystem;
        private readonly IInternetConnectionValidator m_InternetConnectionValidator;
        private readonly ILocalizationProvider m_LocalizationProvider;
        private readonly ICustomLogger m_Logger;
        private readonly IMessageWindowService m_MessageWindowService;
        /// <summary>
        /// Definition that failed to send, kept so the Closed handler can serialize it after the
        /// user answers.
        /// </summary>
        private EmailDefinition m_PendingDatasetDefinition;
        /// <summary>
        /// Null until SetRecipient is first called; reset to an empty string after each SendEmail.
        /// </summary>
        private string m_Recipient;
        private string m_Subject;

        public EmailService(
          ICustomLogger logger,
          ILocalizationProvider localizationProvider,
          IMessageWindowService messageWindowService,
          IInternetConnectionValidator internetConnectionValidator,
          IEmailSender emailSender,
          IEmailBuilder emailBuilder,
          IEmailZipSerializer emailZipSerializer,
          IFileSystem fileSystem,
          IApplicationFoldersProvider applicationFoldersProvider
        )
        {
            this.m_Logger = logger;
            this.m_LocalizationProvider = localizationProvider;
            this.m_MessageWindowService = messageWindowService;
            this.m_InternetConnectionValidator = internetConnectionValidator;
            this.m_EmailSender = emailSender;
            this.m_EmailBuilder = emailBuilder;
            this.m_EmailZipSerializer = emailZipSerializer;
            this.m_FileSystem = fileSystem;
            this.m_ApplicationFoldersProvider = applicationFoldersProvider;
            this._customLogData = new Dictionary<string, string>();
            this.m_AttachmentPaths = new List<string>();
            this.m_Subject = string.Empty;
        }

        public void AttachCustomFile(string attachmentPath)
        {
            this.m_AttachmentPaths.Add(attachmentPath);
        }

        public bool CanSendEmail()
        {
            return this.m_InternetConnectionValidator.IsConnected();
        }

        public void LogCustomInfo(string key, string value)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each key may be logged
            // once per send cycle.
            this._customLogData.Add(key, value);
        }

        public void SendEmail()
        {
            // Composed before the connection check so the same definition can be kept for offline
            // saving when sending does not happen.
            EmailDefinition emailAttachment = CreateEmailAttachment();
            bool sent = false;

            if (CanSendEmail())
                sent = SendEmailDefinition(emailAttachment);

            // Covers both no connection and a failed or throwing send.
            if (!sent)
            {
                m_PendingDatasetDefinition = emailAttachment;
                InvokeDataTransferPopup();
            }

            // Runs on every path, so a retry needs the recipient, subject, attachments and log
            // entries set again.
            CleanSubjectAndLogValues();
        }

        public void SetRecipient(string email)
        {
            this.m_Recipient = email;
        }

        public void SetSubject(string xPath)
        {
            // The argument is a translation path; the stored subject is the translated text, not
            // the path.
            this.m_Subject = (string)this.m_LocalizationProvider.GetTranslation(xPath);
        }

        private void InvokeDataTransferPopup()
        {
            // Removing before adding keeps at most one subscription, so repeated failed sends do
            // not attach the handler twice.
            this.m_MessageWindowService.Closed -= new System.EventHandler(this.OnMessageWindowServiceClosed);
            this.m_MessageWindowService.Closed += new System.EventHandler(this.OnMessageWindowServiceClosed);
            this.m_MessageWindowService.Show(DialogType.TwoOptions, new DialogConfiguration((string)this.m_LocalizationProvider.GetTranslation(Translation.Common_Question), (string)this.m_LocalizationProvider.GetTranslation(Translation.Dataset_MessageContent), DialogConfiguration.DATA_TRANSFER_ID, System.Windows.MessageBoxButton.YesNo, (Dictionary<System.Windows.MessageBoxResult, string>)null, (string)null, ContentDisplayMethod.EmbeddedPlainText, (string)null, (string)null, (string)null), (IList<TaskResult>)null, (System.Windows.Window)null);
        }

        private EmailDefinition CreateEmailAttachment()
        {
            // The log file always comes first, then the custom paths in attach order; with two
            // attached files the list holds three paths.
            var attachmentFiles = new List<string> { this.m_Logger.LogFilePath };
            attachmentFiles.AddRange(this.m_AttachmentPaths);

            return this.m_EmailBuilder.Compose(this.m_Recipient, this.m_Subject, attachmentFiles, this._customLogData);
        }

        private void OnMessageWindowServiceClosed(object sender, System.EventArgs e)
        {
            // The handler detaches itself so it reacts only to this one dialog closing.
            this.m_MessageWindowService.Closed -= new System.EventHandler(this.OnMessageWindowServiceClosed);
            // Nothing is saved when the result is anything but Yes, or when no definition is
            // pending.
            if (this.m_PendingDatasetDefinition == null || this.m_MessageWindowService.Result != System.Windows.MessageBoxResult.Yes)
                return;

            // The package is written into the offline e-mails folder inside ComposerDocuments, where the start-up sender looks.
            this.m_EmailZipSerializer.Serialize(this.m_PendingDatasetDefinition, this.m_FileSystem.Path.Combine(this.m_ApplicationFoldersProvider.ComposerDocuments, Core.Lib.Resources.Strings.OfflineEmailsStorage), null);
        }

        private void CleanSubjectAndLogValues()
        {
            this.m_Recipient = string.Empty;
            this.m_AttachmentPaths.Clear();
            this._customLogData.Clear();
            this.m_Subject = string.Empty;
        }

        private bool SendEmailDefinition(EmailDefinition emailDefinition)
        {
            try
            {
                // Any exception becomes false, so SendEmail falls back to the offline dialog
                // instead of failing.
                return this.m_EmailSender.Send(emailDefinition);
            }
            catch (System.Exception ex)
            {
                this.m_Logger.Error(Translation.Email_EmailDefinitionFailed + ex.Message);
                return false;
            }
        }
    }
}

namespace Core.Emailing
{
    /// <summary>
    /// Translation paths of the texts the e-mail service shows or logs.
    /// </summary>
    internal static class Translation
    {
        public const string Common_Question = "/Common/Question";
        public const string Dataset_MessageContent = "/Dataset/MessageContent";
        public const string Email_EmailDefinitionFailed = "/Email/EmailDefinitionFailed";
    }
}
