/*
 * Finds stored offline e-mail files in a folder under the composer documents directory and hands
 * each one to a resender at startup. CanSend must run first. It creates the folder if it is
 * missing, lists the matching files on a background thread and caches them in storedEmails. Send
 * then reads that cache. If creating or listing the folder fails, the error is logged and CanSend
 * returns false.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

using Resources = Core.Lib.Resources;
using Core.Lib.Interface;

namespace Core.Modules.StartupSenderService
{
    class OfflineEmailSender : IStartupSender
    {
        public readonly IEmailResender emailResender;
        public string[] storedEmails = null;
        private readonly ICustomLogger _logger;
        private readonly IFileSystem _fileSystem;
        public string EmailsStoragePath { get; private set; }

        public OfflineEmailSender(ICustomLogger customLogger, IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider, IEmailResender emailResender)
        {
            _logger = customLogger;
            _fileSystem = fileSystem;
            this.emailResender = emailResender;
            // The storage path is fixed at construction, and CanSend returns false when it comes
            // out null or empty.
            EmailsStoragePath = fileSystem.Path.Combine(applicationFoldersProvider.ComposerDocuments, Resources.Strings.OfflineEmailsStorage);
        }

        public async Task<bool> CanSend()
        {
            if (string.IsNullOrEmpty(EmailsStoragePath)) { return false; }

            // This caches the listing for Send, so calling Send before CanSend leaves storedEmails
            // null and sends nothing.
            storedEmails = await GetEmailsAsync();
            if (storedEmails == null) { return false; }
            if (storedEmails.Length == 0) { return false; }
            return true;
        }

        public void Send()
        {
            string[] emails = storedEmails;
            if (emails == null) { return; }
            foreach (string email in emails)
            {
                // Each file is checked again because it may have gone since CanSend listed it, and
                // missing files are skipped without logging.
                if (_fileSystem.File.Exists(email))
                {
                    emailResender.Resend(email);
                }
            }
        }

        private async Task<string[]> GetEmailsAsync()
        {
            // A missing folder is created rather than treated as an error, so a freshly created
            // folder simply lists zero files and CanSend returns false.
            if (!_fileSystem.Directory.Exists(EmailsStoragePath))
            {
                try
                {
                    _fileSystem.Directory.CreateDirectory(EmailsStoragePath);
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not create offline e-mails storage: " + ex.Message);
                    return null;
                }
            }

            // The directory listing runs on a thread-pool thread, so the caller's await does not
            // block on disk I/O.
            return await Task.Run(GetEmails);
        }

        private string[] GetEmails()
        {
            string[] emails = null;
            try
            {
                // Only top-level files matching the configured pattern are returned, and on any
                // exception the error is logged and null is returned.
                emails = _fileSystem.Directory.GetFiles(EmailsStoragePath, Resources.Strings.OfflineEmailsFilenamePattern, SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                _logger.Error(Resources.Strings.OfflineEmailsNoStorage + ex.Message);
            }
            return emails;
        }
    }
}
