/*
 * Sends email definitions through a configurable SMTP server, port and sender address, and exposes
 * the last error as text.
 */
using Core.Lib.Emailing;

namespace Core.Lib.Interface {
    public interface IEmailSender {
        string EmailServer { get; set; }

        string FromAddress { get; set; }

        int SmtpPort { get; set; }

        string GetLastError();

        bool Send(EmailDefinition email);
    }
}
