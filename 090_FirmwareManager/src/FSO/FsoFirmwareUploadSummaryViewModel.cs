/*
 * View model for the summary shown after an FSO firmware upload. The constructor stores the
 * localization and disclaimer services, keeps an injected firmware info view model and subscribes
 * to language changes. Configure fills that info view model with the uploaded module name and
 * version in the UpToDate state, then opens a modal disclaimer built from a bullet list and two
 * paragraphs. Title and description are translated on every read, so a language change only has to
 * raise property-changed for both. Dispose releases the info view model and removes the language
 * subscription.
 */
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.DisclaimerDialogServices;
using System.Collections.Generic;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareUploadSummaryViewModel : BaseViewModel, IFsoFirmwareUploadSummaryViewModel
    {
        /// <summary>
        /// Label keys handed to the info view model in Configure, not translated here.
        /// </summary>
        private const string currentVersionTextXPath = "FirmwareManager/FSO/CurrentVersion";
        private const string firmwareInFsoXPath = "FirmwareManager/FSO/FirmwareInFso";

        private readonly IDisclaimerDialogService disclaimerDialogService;
        private readonly ILocalizationProvider localizationProvider;
        private readonly string fsoFirmwareUpdateTitleXPath = "/FirmwareManager/FSO/FsoFirmwareUpdateHeader";
        private readonly string summaryDescriptionXPath = "/FirmwareManager/FSO/FsoFirmwareUpdateIsUpToDate";

        public FsoFirmwareUploadSummaryViewModel(ILocalizationProvider localizationProvider, IDisclaimerDialogService disclaimerDialogService, IFsoFirmwareInfoViewModel uploadedFsoFirmwareMetadataViewModel)
        {
            this.disclaimerDialogService = disclaimerDialogService;
            this.localizationProvider = localizationProvider;

            UploadedFsoFirmwareMetadataViewModel = uploadedFsoFirmwareMetadataViewModel;
            // The handler added here is removed in Dispose; without that, the provider would keep
            // this instance alive.
            InitializeLocalizationProvider();
        }

        /// <summary>
        /// Not cached: each get translates again, which is why OnLanguageChanged only raises
        /// notifications.
        /// </summary>
        public string FsoFirmwareUpdateTitle => localizationProvider.GetTranslation(fsoFirmwareUpdateTitleXPath);

        public string SummaryDescription => localizationProvider.GetTranslation(summaryDescriptionXPath);

        public IFsoFirmwareInfoViewModel UploadedFsoFirmwareMetadataViewModel { get; private set; }

        /// <summary>
        /// A null DTO returns at once, so neither the info view model is configured nor the
        /// disclaimer shown. UpToDate is used because the uploaded firmware is now the one in the
        /// module.
        /// </summary>
        public void Configure(FsoFirmwareToBeUploadedDTO fsoFirmwareUploaded)
        {
            if(fsoFirmwareUploaded == null)
            {
                return;
            }

            UploadedFsoFirmwareMetadataViewModel.Configure(FsoFirmwareState.UpToDate,
                                                           FsoModuleTypeExtensions.GetName(fsoFirmwareUploaded.FsoModuleType),
                                                           fsoFirmwareUploaded.FirmwareVersion,
                                                           firmwareInFsoXPath, currentVersionTextXPath);

            // Shown after the info view model is configured; the bool returned by the dialog is
            // ignored here.
            ShowDisclaimer();
        }

        /// <summary>
        /// All cleanup, including the base call, happens only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (UploadedFsoFirmwareMetadataViewModel != null)
                {
                    UploadedFsoFirmwareMetadataViewModel.Dispose();
                    // Cleared so a second Dispose skips the already disposed child.
                    UploadedFsoFirmwareMetadataViewModel = null;
                }

                if (localizationProvider != null)
                {
                    localizationProvider.LanguageChanging -= OnLanguageChanged;
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The text is translated once at creation, so a paragraph keeps the language current when
        /// the dialog was built; hyperlinkText stays null unless passed.
        /// </summary>
        private Paragraph CreateParagraph(string xPath, bool addLineBreak = true, string hyperlinkText = null)
        {
            return new Paragraph()
                        {
                            PlainText = localizationProvider.GetTranslation(xPath),
                            AddLineBreak = addLineBreak,
                            HyperlinkText = hyperlinkText
                        };
        }

        private void InitializeLocalizationProvider()
        {
            localizationProvider.LanguageChanging += OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            base.NotifyPropertyChanged(nameof(FsoFirmwareUpdateTitle));
            base.NotifyPropertyChanged(nameof(SummaryDescription));
        }

        /// <summary>
        /// Builds the dialog content in order: a heading key with four bullet keys, then a
        /// paragraph pointing to the manual and a final paragraph without a trailing line break.
        /// Returns whatever the dialog service returns.
        /// </summary>
        private bool ShowDisclaimer()
        {
            var bulletPointListViewModel = new BulletPointListViewModel(localizationProvider);
            bulletPointListViewModel.Initialize("FirmwareManager/FSO/Disclaimer/Content/UpdateCompletedPerformChecks",
                                                new List<string>()
                                                {
                                                    "FirmwareManager/FSO/Disclaimer/Content/CheckNewParameters",
                                                    "FirmwareManager/FSO/Disclaimer/Content/VerifyConfiguration",
                                                    "FirmwareManager/FSO/Disclaimer/Content/ValidateSafetyFunctions",
                                                    "FirmwareManager/FSO/Disclaimer/Content/UpdateDocumentation"
                                                });
            List<Paragraph> messageParagraphs = new List<Paragraph>()
            {
                CreateParagraph("FirmwareManager/FSO/Disclaimer/Content/SeeManual"),
                CreateParagraph("FirmwareManager/FSO/Disclaimer/Content/Disclaimers", false)
            };

            DisclaimerDialogConfiguration disclaimerDialogConfiguration = new DisclaimerDialogConfiguration("FirmwareManager/FSO/Disclaimer/Caption",
                                                                                                            "FirmwareManager/FSO/Disclaimer/Confirmation",
                                                                                                            "FirmwareManager/FSO/Disclaimer/AcceptButton", null,
                                                                                                            false, bulletPointListViewModel, messageParagraphs);
            return disclaimerDialogService.ShowDialog(disclaimerDialogConfiguration);
        }

    }
}
