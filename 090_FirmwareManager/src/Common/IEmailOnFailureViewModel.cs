using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IEmailOnFailureViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These texts are filled by ConfigureTextProperties from XPaths.
        /// </summary>
        string ContactDravevioSupport { get; set; }
        string EmailSendingButtonText { get; set; }
        DelegateCommand EmailSendingCommand { get; set; }
        string Header { get; set; }
        string PrivacyNoticeHyperlinkText { get; set; }
        DelegateCommand PrivacyNoticeInBrowserCommand { get; }
        string ProcedureFailedLong { get; set; }
        string ProcedureFailedShort { get; set; }

        /// <summary>
        /// Configures this instance with given parameters using their XPaths and appropriate language string
        /// </summary>
        /// <param name="headerXpath">Header of this email error user interface</param>
        /// <param name="procedureFailedShortXpath">Short message describing what the procedure failed and what the user needs to do to continue</param>
        /// <param name="procedureFailedLongXpath">Long message describing the previous action and including which component failed</param>
        void ConfigureTextProperties(string headerXpath, string procedureFailedShortXpath, string procedureFailedLongXpath);
    }
}
