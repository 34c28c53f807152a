/*
 * View model for a GDPR consent step: it exposes localized texts for the caption, the more-info
 * section and the accept label, a fixed English short notice, an Accepted flag, and a full notice
 * built from an RTF file. The constructor stores its four dependencies, fills the localized texts,
 * and then subscribes to the language-changing event so those texts are fetched again on a switch.
 * Each writable property ignores a value equal to the current one and otherwise raises
 * PropertyChanged with its own name. The full notice is rebuilt on every read rather than stored.
 */
using System;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Windows.Documents;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Xaml;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    public class GdprViewModel : IGdprViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// File name joined to the provider's PublicDocumentsComposer folder when FullPrivacyNotice
        /// is read.
        /// </summary>
        protected internal const string fullPrivacyNoticeRtfFileName = "PrivacyNotice.rtf";
        protected internal const string translationBaseXPath = "/Core/Modules/DrivesInstalledBase/PreSendingWizard/Gdpr/";
        private bool accepted;

        private string acceptGdpr;
        private IApplicationFoldersProvider applicationFoldersProvider;

        private string caption;
        private IFileSystem fileSystem;

        private ILocalizationProvider localizationProvider;
        private string m_MoreInfoHeader;
        private string m_MoreInfoMessage;

        private IRtfToFlowDocumentConverter rtfToFlowDocumentConverter;

        public FlowDocument FullPrivacyNotice
        {
            get
            {
                // The path is combined on each get, and the converter is called every time with
                // nothing cached, so each read returns whatever the converter produces for that
                // path now.
                var privacyNoticeRtfFilePath = fileSystem.Path.Combine(applicationFoldersProvider.PublicDocumentsComposer,
                    fullPrivacyNoticeRtfFileName);

                return rtfToFlowDocumentConverter.Convert(privacyNoticeRtfFilePath);
            }
        }

        public bool Accepted
        {
            get => accepted;

            set
            {
                // Skipping equal values keeps bindings from receiving change events for
                // assignments that change nothing.
                if (accepted == value)
                {
                    return;
                }

                accepted = value;
                NotifyPropertyChanged("Accepted");
            }
        }

        public string AcceptGdpr
        {
            get => acceptGdpr;

            set
            {
                if (acceptGdpr == value)
                {
                    return;
                }

                acceptGdpr = value;
                NotifyPropertyChanged("AcceptGdpr");
            }
        }

        public string Caption
        {
            get => caption;

            set
            {
                if (caption == value)
                {
                    return;
                }

                caption = value;
                NotifyPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Unlike the other texts, this one is a constant English string; SetTranslations never
        /// touches it, so it stays the same after a language change.
        /// </summary>
        public string ShortenedPrivacyNotice => "DRAVEVIO will act as a data controller for the" +
                                                "personal data collected in the context of'installed" +
                                                "base data collection inclusive of device status,logged" +
                                                "GPS position and such other data as agreed inwriting" +
                                                "from time to time. DRAVEVIO will process personal data in" +
                                                "order to carry out the data collection process required" +
                                                "for regulatory compliance, as well as to perform analysis" +
                                                "of the collected data in aggregated form, to ensure safetyand" +
                                                "reliability of our products and';compliance with any applicable" +
                                                "legal provisions. For such purpose, DRAVEVIO may disclose the data to " +
                                                "other DRAVEVIO Group entities as well as to the entity managing data" +
                                                "collection. For more information about processing of personal data " +
                                                "and our privacy notice, visit the 'More Info' section.";

        public string MoreInfoHeader
        {
            get => m_MoreInfoHeader;

            set
            {
                if (m_MoreInfoHeader == value)
                {
                    return;
                }

                m_MoreInfoHeader = value;
                NotifyPropertyChanged("MoreInfoHeader");
            }
        }

        public string MoreInfoMessage
        {
            get => m_MoreInfoMessage;

            set
            {
                // Compares through the getter, which returns m_MoreInfoMessage, so it behaves like
                // the field comparisons in the other setters.
                if (MoreInfoMessage == value)
                {
                    return;
                }

                m_MoreInfoMessage = value;
                NotifyPropertyChanged("MoreInfoMessage");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GdprViewModel(ILocalizationProvider localizationProvider, IRtfToFlowDocumentConverter rtfToFlowDocumentConverter, IApplicationFoldersProvider applicationFoldersProvider, IFileSystem fileSystem)
        {
            this.localizationProvider = localizationProvider;
            this.rtfToFlowDocumentConverter = rtfToFlowDocumentConverter;
            this.applicationFoldersProvider = applicationFoldersProvider;
            this.fileSystem = fileSystem;
            // accepted already defaults to false, so this assignment returns early at the equality
            // check and raises no event.
            Accepted = false;
            // Loads the translations before subscribing, so the texts are filled when construction
            // finishes.
            SetTranslations();
            if (localizationProvider != null)
            {
                // The provider keeps a reference to this instance through the handler for as long
                // as the subscription lasts.
                localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanging;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LocalizationProvider_LanguageChanging(object _, LanguageChangedEventArgs __)
        {
            // The event arguments are ignored; all four texts are fetched again, and their setters
            // raise events only for the ones whose value changed.
            SetTranslations();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTranslations()
        {
            // The first three keys extend the Gdpr translation path, while the accept label on the
            // last line comes from a shared Common path.
            Caption = localizationProvider.GetTranslation("/Core/Modules/DrivesInstalledBase/PreSendingWizard/Gdpr/Caption");
            MoreInfoMessage = localizationProvider.GetTranslation("/Core/Modules/DrivesInstalledBase/PreSendingWizard/Gdpr/MoreInfo/Message");
            MoreInfoHeader = localizationProvider.GetTranslation("/Core/Modules/DrivesInstalledBase/PreSendingWizard/Gdpr/MoreInfo/Header");
            AcceptGdpr = localizationProvider.GetTranslation("/Core/Modules/Common/Common/Gdpr");
        }
    }
}
