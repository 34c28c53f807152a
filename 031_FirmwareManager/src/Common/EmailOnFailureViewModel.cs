/*
 * Supplies the localized texts and commands for a screen shown when a procedure fails, offering an
 * email to support and a privacy notice opened through a process executor. All six texts come from
 * one localization provider: three use fixed keys, while the header and both failure messages use
 * keys passed to ConfigureTextProperties. UpdateLocalizedTexts runs at construction, after
 * configuration and on every LanguageChanging event, until Dispose detaches the handler. The
 * caller supplies the email command through its setter.
 */
using Core.Lib.Events;

namespace FirmwareManager.Common
{
    using Core.Lib.Interface;
    using Core.Lib.OperatingSystem;
    using Core.Lib.ViewModel;
    using Microsoft.Practices.Prism.Commands;

    public class EmailOnFailureViewModel : BaseViewModel, IEmailOnFailureViewModel
    {
        private string contactDravevioSupport;
        private string emailSendingButtonText;
        private string header;
        private string privacyNoticeHyperlinkText;
        private ILocalizationProvider localizationProvider;
        private string procedureFailedLong;
        private string procedureFailedLongXpath;
        private string procedureFailedShort;
        private string procedureFailedShortXpath;
        /// <summary>
        /// These three lookup keys for the screen-specific texts stay null until
        /// ConfigureTextProperties is called.
        /// </summary>
        private string headerXpath;
        private IProcessExecutor processRunner;
        private DelegateCommand emailSendingCommand;
        private readonly DelegateCommand privacyNoticeInBrowserCommand;


        public EmailOnFailureViewModel(IProcessExecutor processRunner, ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;

            if (localizationProvider != null)
            {
                // Subscribing lets the texts follow a language switch, and the provider's event
                // keeps a reference to this instance until Dispose removes the handler.
                localizationProvider.LanguageChanging += LocalizationChangingChanged;
            }

            // The screen-specific keys are not set yet here, so ConfigureTextProperties repeats
            // this lookup once they are known.
            UpdateLocalizedTexts();
          
            this.processRunner = processRunner;
            // Created once with only an execute action and exposed read-only, unlike the email
            // command.
            privacyNoticeInBrowserCommand = new DelegateCommand(PrivacyNoticeHyperlink);
        }
        
        public string ContactDravevioSupport
        {
            get { return contactDravevioSupport; }
            set
            {
                // Change notification fires only when the value differs, so re-applying the same
                // translation leaves bindings untouched.
                if (contactDravevioSupport != value)
                {
                    contactDravevioSupport = value;
                    NotifyPropertyChanged(nameof(ContactDravevioSupport));
                }
            }
        }

        public string EmailSendingButtonText
        {
            get
            {
                return emailSendingButtonText;
            }

            set
            {
                if (emailSendingButtonText != value)
                {
                    emailSendingButtonText = value;
                    NotifyPropertyChanged(nameof(EmailSendingButtonText));
                }
            }
        }

        /// <summary>
        /// Nothing creates this command here; the caller assigns one, and the setter raises no
        /// change notification, unlike the text properties.
        /// </summary>
        public DelegateCommand EmailSendingCommand
        {
            get { return emailSendingCommand; }
            set { emailSendingCommand = value; }
        }

        public string Header
        {
            get { return header; }
            set
            {
                if (header != value)
                {
                    header = value;
                    NotifyPropertyChanged(nameof(Header));
                }
            }
        }

        public string PrivacyNoticeHyperlinkText
        {
            get { return privacyNoticeHyperlinkText; }
            set
            {
                if (privacyNoticeHyperlinkText != value)
                {
                    privacyNoticeHyperlinkText = value;
                    NotifyPropertyChanged(nameof(PrivacyNoticeHyperlinkText));
                }
            }
        }
        public DelegateCommand PrivacyNoticeInBrowserCommand => privacyNoticeInBrowserCommand;

        public string ProcedureFailedLong
        {
            get { return procedureFailedLong; }
            set
            {
                if (procedureFailedLong != value)
                {
                    procedureFailedLong = value;
                    NotifyPropertyChanged(nameof(ProcedureFailedLong));
                }
            }
        }

        public string ProcedureFailedShort
        {
            get { return procedureFailedShort; }
            set
            {
                if (procedureFailedShort != value)
                {
                    procedureFailedShort = value;
                    NotifyPropertyChanged(nameof(ProcedureFailedShort));
                }
            }
        }

        /// <summary>
        /// Call after construction: it stores the three keys and refreshes all texts at once, so a
        /// new header key takes effect without waiting for a language change.
        /// </summary>
        public void ConfigureTextProperties(string headerXpath, string procedureFailedShortXpath, string procedureFailedLongXpath)
        {
            this.headerXpath = headerXpath;
            this.procedureFailedShortXpath = procedureFailedShortXpath;
            this.procedureFailedLongXpath = procedureFailedLongXpath;

            UpdateLocalizedTexts();
        }

        /// <summary>
        /// Detaches the language handler before dropping the provider, so later language switches
        /// no longer reach this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= LocalizationChangingChanged;
            }

            localizationProvider = null;
        }

        /// <summary>
        /// Ignores the event arguments and re-reads every text from the provider.
        /// </summary>
        private void LocalizationChangingChanged(object e, LanguageChangedEventArgs m)
        {
            UpdateLocalizedTexts();
        }

        private void PrivacyNoticeHyperlink()
        {
            // Hands a constant privacy-policy address to the process executor; the address stays
            // the same whatever language is selected.
            processRunner.Start(@"https://www.vendor.example/privacy-policy/de");
        }

        private void UpdateLocalizedTexts()
        {
            ContactDravevioSupport = localizationProvider.GetTranslation(@"//EmailOnFailure/Contact/@Text");
            EmailSendingButtonText = localizationProvider.GetTranslation(@"//EmailOnFailure/EmailButton/@CommonText");
            PrivacyNoticeHyperlinkText = localizationProvider.GetTranslation(@"//EmailOnFailure/PrivacyNotice/Hyperlink/@Text");
            // These three use the keys from ConfigureTextProperties, while the three above use
            // fixed keys shared by every instance.
            Header = localizationProvider.GetTranslation(headerXpath);
            ProcedureFailedShort = localizationProvider.GetTranslation(procedureFailedShortXpath);
            ProcedureFailedLong = localizationProvider.GetTranslation(procedureFailedLongXpath);
        }
    }
}
