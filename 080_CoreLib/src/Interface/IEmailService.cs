/*
 * Builds and sends one email from a recipient, a subject passed as an xPath string, custom
 * attachments and logged key-value information.
 */
namespace Core.Lib.Interface {
    public interface IEmailService {
        void AttachCustomFile(string attachmentPath);

        bool CanSendEmail();

        void LogCustomInfo(string key, string value);

        void SendEmail();

        void SetRecipient(string email);

        void SetSubject(string xPath);
    }
}
