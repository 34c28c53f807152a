/*
 * Takes a recipient, an XPath subject, attachments and logged key-value info before SendEmail
 * sends; CanSendEmail reports whether sending is possible.
 */
namespace Core.Lib.Interface
{
    public interface IEmailService
    {
        void SendEmail();

        void SetRecipient(string email);

        void SetSubject(string xPath);

        void AttachCustomFile(string attachmentPath);

        bool CanSendEmail();

        void LogCustomInfo(string key, string value);
    }
}
