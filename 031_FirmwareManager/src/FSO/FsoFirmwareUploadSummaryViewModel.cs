/*
 * Prepares the summary shown after an FSO firmware upload. The constructor stores its services and
 * the child info view model, then subscribes to language changes. Configure fills the child with
 * the uploaded module name and version, marks it up to date and opens a disclaimer dialog. The
 * title and description are translated on every read, so the change notifications raised on a
 * language switch make bound views fetch new text. Dispose releases the child and removes the
 * language subscription.
 */
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.UserControls.DisclaimerDialogServices;
using Core.Lib.ViewModel;
using FSoGui.Configuration;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// ViewModel for the FsoFirmwareSummaryView.
    /// </summary>
    public class FsoFirmwareUploadSummaryViewModel : BaseViewModel, IFsoFirmwareUploadSummaryViewModel
    {
        #region Private fields
        private readonly IDisclaimerDialogService _disclaimerDialogService;
        /// <summary>
        /// Holds a localization key, not display text; the property getters below resolve it each
        /// time they are read.
        /// </summary>
        private readonly string _fsoFirmwareUpdateTitleKey = FirmwareManagerLocal.FsoFirmwareUpdateTitle;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly string _summaryDescriptionKey = FirmwareManagerLocal.FsoFirmwareSummaryDescription;
        /// <summary>
        /// Owned by this view model: Dispose disposes it and clears the reference.
        /// </summary>
        private IFsoFirmwareInfoViewModel _uploadedFsoFirmwareMetadataViewModel;
        #endregion Private fields

        #region Public Constructor
        /// <summary>
        /// Constructor, initializes the members of the class.
        /// </summary>
        /// <param name="localizationProvider">Class which provides the actual translation of keys.</param>
        public FsoFirmwareUploadSummaryViewModel(ILocalizationProvider localizationProvider, IDisclaimerDialogService disclaimerDialogService, IFsoFirmwareInfoViewModel uploadedFsoFirmwareMetadataViewModel)
        {
            _disclaimerDialogService = disclaimerDialogService;
            _localizationProvider = localizationProvider;
            UploadedFsoFirmwareMetadataViewModel = uploadedFsoFirmwareMetadataViewModel;
            // Subscribing in the constructor requires a non-null localization provider, and the
            // subscription is removed again in Dispose.
            RegisterTranslatableContent();
        }
        #endregion // Public Constructor

        #region Public properties
        /// <summary>
        /// Title above all the boxes.
        /// </summary>
        public string FsoFirmwareUpdateTitle
        {
            get
            {
                // Translating on each get, rather than caching, is what lets the LanguageChanging
                // handler refresh the text with a plain change notification.
                return _localizationProvider.GetTranslation(_fsoFirmwareUpdateTitleKey);
            }
        }
        /// <summary>
        /// The description text telling the user the firmware version.
        /// </summary>
        public string SummaryDescription
        {
            get
            {
                return _localizationProvider.GetTranslation(_summaryDescriptionKey);
            }
        }
        /// <summary>
        /// ViewModel containing the information about uploaded firmware.
        /// </summary>
        public IFsoFirmwareInfoViewModel UploadedFsoFirmwareMetadataViewModel
        {
            get
            {
                return _uploadedFsoFirmwareMetadataViewModel;
            }
            private set
            {
                _uploadedFsoFirmwareMetadataViewModel = value;
            }
        }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Configure the ViewModel.
        /// </summary>
        /// <param name="fsoFirmwareUploaded">Firmware to be shown.</param>
        public void Configure(FsoFirmwareToBeUploadedDTO fsoFirmwareUploaded)
        {
            // A null DTO leaves the child view model unchanged and shows no disclaimer.
            if (fsoFirmwareUploaded == null)
            {
                return;
            }

            // The state passed is always UpToDate, with the module type's name and the DTO's
            // version, so the child shows the uploaded firmware as the current one.
            UploadedFsoFirmwareMetadataViewModel.Configure(FsoFirmwareState.UpToDate, fsoFirmwareUploaded.FsoModuleType.GetName(), fsoFirmwareUploaded.FirmwareVersion, FirmwareManagerLocal.FsoFirmwareUploadedStateText, FirmwareManagerLocal.FsoFirmwareUploadedStateDescription);

            // The disclaimer is raised only after the child is configured, so the summary already
            // holds the new values when the dialog opens.
            ShowDisclaimerDialog();
        }
        #endregion Public methods


        #region Protected methods
        /// <summary>
        /// Cleans up managed and unmanaged ressources.
        /// </summary>
        /// <param name="disposing">Flag showing whether dispose is called by the finalizer or by the Dispose method.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (UploadedFsoFirmwareMetadataViewModel != null)
                {
                    // Setting the property to null afterwards keeps a second Dispose call from
                    // disposing the child twice.
                    UploadedFsoFirmwareMetadataViewModel.Dispose();
                    UploadedFsoFirmwareMetadataViewModel = null;
                }

                if (_localizationProvider != null)
                {
                    // Unsubscribing removes the provider's reference to this instance through the
                    // event handler.
                    _localizationProvider.LanguageChanging -= LanguageChanging;
                }

                base.Dispose(disposing);
            }
        }
        #endregion Protected methods

        #region Private methods
        /// <summary>
        /// The plain text is translated here, while the hyperlink value is stored as passed;
        /// addLineBreak defaults to true.
        /// </summary>
        private Paragraph CreateParagraph(string key, bool addLineBreak = true, string hyperlinkKey = null)
        {
            var paragraph = new Paragraph();

            paragraph.PlainText = _localizationProvider.GetTranslation(key);
            paragraph.AddLineBreak = addLineBreak;
            paragraph.HyperlinkText = hyperlinkKey;

            return paragraph;
        }

        private void RegisterTranslatableContent()
        {
            _localizationProvider.LanguageChanging += LanguageChanging;
        }

        private void LanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            // The property names are raised, not values, so bindings call the getters again and
            // receive text in the new language.
            NotifyPropertyChanged(nameof(FsoFirmwareUpdateTitle));
            NotifyPropertyChanged(nameof(SummaryDescription));
        }

        private bool ShowDisclaimerDialog()
        {
            // The list view model receives the provider, and the heading and four bullet points
            // are passed as keys.
            var bpListVm = new BulletPointListViewModel(_localizationProvider);

            bpListVm.Initialize(FirmwareManagerLocal.DisclaimerConditionsAndMeasures, new List<string>()
            {
                FirmwareManagerLocal.DisclaimerBulletPoint1,
                FirmwareManagerLocal.DisclaimerBulletPoint2,
                FirmwareManagerLocal.DisclaimerBulletPoint3,
                FirmwareManagerLocal.DisclaimerBulletPoint4,
            });

            // The configuration takes the warning, hazard and personnel keys, a null and a false
            // argument, the bullet list, and two manual paragraphs; the second of them has no line
            // break after it.
            var dialogConfig = new DisclaimerDialogConfiguration(
                FirmwareManagerLocal.DisclaimerWarningText,
                FirmwareManagerLocal.DisclaimerHealthHazards,
                FirmwareManagerLocal.DisclaimerOnlyTrainedPersonnel,
                null,
                false,
                bpListVm,
                new List<Paragraph>()
                {
                    CreateParagraph(FirmwareManagerLocal.DisclaimerReadUsersManual),
                    CreateParagraph(FirmwareManagerLocal.DisclaimerReadUsersManual2, false)
                });

            // The service's boolean result is returned to the caller.
            return _disclaimerDialogService.ShowDialog(dialogConfig, null);
        }
        #endregion Private methods
    }
}
