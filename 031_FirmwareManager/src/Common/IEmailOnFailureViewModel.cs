/*
 * Supplies the texts and commands of a failure view that offers sending an email.
 * ConfigureTextProperties sets the header and the short and long failure texts from three XPaths,
 * and the two commands cover the privacy notice and the sending.
 */
using System.ComponentModel;

using Microsoft.Practices.Prism.Commands;

namespace FirmwareManager.Common
{
    public interface IEmailOnFailureViewModel : INotifyPropertyChanged
    {
        string Header { get; set; }

        string PrivacyNoticeHyperlinkText { get; set; }

        string ProcedureFailedShort { get; set; }

        string ContactDravevioSupport { get; set; }

        string ProcedureFailedLong { get; set; }

        string EmailSendingButtonText { get; set; }

        DelegateCommand PrivacyNoticeInBrowserCommand { get; }

        DelegateCommand EmailSendingCommand { get; set; }

        void ConfigureTextProperties(string headerXpath, string procedureFailedShortXpath, string procedureFailedLongXpath);
    }
}
