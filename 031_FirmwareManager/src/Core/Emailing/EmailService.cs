using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Text;
using System.Windows;
using Core.Lib.Emailing;
using Core.Lib.Interface;
using Core.Lib.Interface.Future;
using Core.Lib.OperatingSystem;
using Core.Properties;
using Core.UserControls.MessageWindowServices;

namespace Core.Emailing
{
    /// <summary>
    /// Holds per-email state (recipient, title, files, log values) between calls, so one instance
    /// should build one email at a time.
    /// </summary>
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Dictionary of custom values to be logged within the file.
        /// </summary>
        private readonly IDictionary<string, string> logValues;
        private readonly IApplicationFoldersProvider applicationFoldersProvider;
        private readonly IList<string> attachments;
        private readonly IEmailBuilder emailBuilder;

        private readonly IEmailSender emailSender;

        private readonly IEmailZipSerializer emailZipSerializer;
        private readonly IFileSystem fileSystem;
        private readonly IInternetConnectionValidator internetConnectionValidator;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;
        private EmailDefinition emailDefintion;

        /// <summary>
        /// Email Address the email is sent to.
        /// </summary>
        private string emailRecipient;

        /// <summary>
        /// Email topic, to be understandable for the service team.
        /// </summary>
        private string emailTitle;

        public EmailService(ICustomLogger logger, ILocalizationProvider localizationProvider, IMessageWindowService messageWindowService,
                            IInternetConnectionValidator internetConnectionValidator, IEmailSender emailSender, IEmailBuilder emailBuilder,
                            IEmailZipSerializer emailZipSerializer, IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider)
        {
            logValues = new Dictionary<string, string>();
            this.localizationProvider = localizationProvider;
            this.messageWindowService = messageWindowService;
            this.emailBuilder = emailBuilder;
            this.emailZipSerializer = emailZipSerializer;
            this.fileSystem = fileSystem;
            this.applicationFoldersProvider = applicationFoldersProvider;
            this.internetConnectionValidator = internetConnectionValidator;
            this.emailSender = emailSender;
            this.logger = logger;
            emailTitle = string.Empty;
            attachments = new List<string>();
        }

        /// <summary>
        /// Attaches a previously selected file to the email
        /// </summary>
        public void AttachCustomFile(string attachmentPath)
        {
            attachments.Add(attachmentPath);
        }

        /// <summary>
        /// Checks if the email can be sent, based on internet-connection
        /// </summary>
        public bool CanSendEmail()
        {
            return internetConnectionValidator.IsConnected();
        }

        /// <summary>
        /// Adds a custom value to be logged
        /// </summary>
        public void LogCustomInfo(string key, string value)
        {
            // Dictionary.Add throws on a key already logged for this email. Keys are cleared only
            // after SendEmail.
            logValues.Add(key, value);
        }

        /// <summary>
        /// Main function to send an email to the service-team, which
        /// presets all the important values - including the current logfile
        /// </summary>
        public void SendEmail()
        {
            EmailDefinition emailDefintion = CreateEmailDefinition();

            bool result = false;
            if (CanSendEmail())
            {
                // Sending is skipped entirely when there is no connection, and that counts as a
                // failure.
                result = TryToSendEmailManually(emailDefintion);
            }

            if (!result)
            {
                // Kept in a field because the zip is written later, from the dialog's Closed
                // handler, not here.
                this.emailDefintion = emailDefintion;
                ShowEmailWarningDialog();
            }

            // Runs on both success and failure, so the next email starts with no recipient,
            // subject, files or log values. The failed definition was captured before this and
            // survives for the zip.
            CleanupDataHolders();
        }

        /// <summary>
        /// Sets the Email-Address the email is sent to
        /// </summary>
        public void SetRecipient(string email)
        {
            emailRecipient = email;
        }

        /// <summary>
        /// Sets the Email-Subject of the user
        /// </summary>
        public void SetSubject(string xPath)
        {
            emailTitle = localizationProvider.GetTranslation(xPath);
        }

        /// <summary>
        /// Shows a dialog that an email could not be sent automatically
        /// and that composed email .zip-file instead needs to be sent manually
        /// </summary>
        private void ShowEmailWarningDialog()
        {
            // Removing before adding keeps exactly one subscription when SendEmail fails
            // repeatedly before any dialog closes.
            messageWindowService.Closed  -= MessageWindowService_Closed;
            messageWindowService.Closed  += MessageWindowService_Closed;
            messageWindowService.Show(DialogType.Information,
                                      new DialogConfiguration(localizationProvider.GetTranslation("GeneralStatus/Information"),
                                                              localizationProvider.GetTranslation("ViewTexts/BugReportSendManuallyWarning"),
                                                              MessageBoxButton.YesNo),
                                      null);
        }

        private EmailDefinition CreateEmailDefinition()
        {
            // The current log file is always the first attachment, ahead of the files the caller
            // chose.
            List<string> localAttachments = new List<string> {logger.LogFilePath};
            localAttachments.AddRange(attachments);

            // Empty recipient or title is replaced by the builder's defaults.
            return emailBuilder.Compose(emailRecipient, emailTitle, localAttachments, logValues);
        }

        /// <summary>
        /// After having send an email or having tried to send an email,
        /// Relevant parts are cleaned up
        /// </summary>
        private void CleanupDataHolders()
        {
            attachments.Clear();
            // Reset to empty rather than null; the builder treats both as missing and falls back
            // to defaults.
            emailRecipient = string.Empty;
            emailTitle = string.Empty;
            logValues.Clear();
        }

        /// <summary>
        /// Tries to send the email to be sent.
        /// </summary>
        private bool TryToSendEmailManually(EmailDefinition emailDefintion)
        {
            try
            {
                // A false result and an exception are treated alike, both lead to the manual zip
                // offer.
                return emailSender.Send(emailDefintion);
            }
            catch (Exception ex)
            {
                // Only the message is logged, the stack trace is dropped.
                logger.Error("Email could not be sent! Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// As soon as the user confirms this window - the composed email is
        /// stored as a zip-file. He then has to use this file to manually attach it to an email.
        /// </summary>
        private void MessageWindowService_Closed(object sender, EventArgs e)
        {
            // Detaches first so one dialog close serializes at most once, even if the service
            // later raises Closed for unrelated windows.
            messageWindowService.Closed -= MessageWindowService_Closed;
            if (messageWindowService.Result != MessageBoxResult.Yes)
                return;

            // Only set when sending failed, so a Yes answer after some other dialog use writes
            // nothing. The zip always goes to the same file name and replaces any earlier one.
            if (emailDefintion != null)
                emailZipSerializer.Serialize(emailDefintion, fileSystem.Path.Combine(applicationFoldersProvider.ComposerDocuments, "Email.zip"), null);
        }
    }

    /// <summary>
    /// This Email Builder produces a default email to be sent.
    /// </summary>
    internal class GenericEmailBuilder : IEmailBuilder
    {
        /// <summary>
        /// Core settings to store static values from
        /// </summary>
        private readonly ICoreSettings coreSettings;

        private readonly IGlobalInfo globalInfo;
        private readonly ILocalizationProvider localizationProvider;

        public GenericEmailBuilder(ILocalizationProvider localizationProvider, ICoreSettings coreSettings, IGlobalInfo globalInfo)
        {
            this.localizationProvider = localizationProvider;
            this.coreSettings = coreSettings;
            this.globalInfo = globalInfo;
        }

        /// <summary>
        /// Compose builds a standard Email out of the predefined values
        /// </summary>
        public EmailDefinition Compose(string recipient, string subject, List<string> attachments = null, IDictionary<string, string> additionalData = null)
        {
            // if no recipient or subject is given, use generic-content
            if (string.IsNullOrEmpty(recipient))
            {
                // Fallback recipient from the core settings when none was set.
                recipient = coreSettings.DrivesSupportEmail;
            }

            string subjectComp = string.IsNullOrEmpty(subject) ? localizationProvider.GetTranslation("Email/DefaultSubject") : subject;

            string body = BuildBodyText(additionalData);

            // The list is passed through as given, so a null attachments argument stays null.
            return new EmailDefinition(recipient, subjectComp, body, null, null, null){Attachments = attachments};
        }

        /// <summary>
        /// Builds the body of the email, based on the given log values and some predefined fields.
        /// </summary>
        private string BuildBodyText(IDictionary<string, string> logValues)
        {
            StringBuilder contentBuilder = new StringBuilder();
            contentBuilder.Append(localizationProvider.GetTranslation("Email/CurrentSoftwareVersion"));

            // Layout is: version label, newline, body text directly followed by the application
            // version.
            contentBuilder.AppendLine();
            contentBuilder.Append(localizationProvider.GetTranslation("Email/Body"));
            contentBuilder.Append(globalInfo.AppVersion);

            // Custom Log Values

            if (logValues != null && logValues.Count > 0)
            {
                foreach (var keyValuePair in logValues)
                {
                    // Each pair gets its own line, with key and value joined with no separator, so
                    // any separator must be part of the key or value text.
                    contentBuilder.AppendLine();
                    contentBuilder.Append(keyValuePair.Key);
                    contentBuilder.Append(keyValuePair.Value);
                }
            }

            return contentBuilder.ToString();
        }
    }
}
