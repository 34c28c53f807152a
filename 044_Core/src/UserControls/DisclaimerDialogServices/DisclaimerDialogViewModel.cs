using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;
using Core.UserControls.WindowServices;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Core.UserControls.DisclaimerDialogServices
{
    /// <summary>
    /// Used to show a disclaimer in a dialog
    /// </summary>
    public class DisclaimerDialogViewModel : BaseViewModel, IDisclaimerDialogViewModel
    {
        #region Interface implements from IDialog

        /// <summary>
        /// Called when the dialog result changes
        /// </summary>
        public event EventHandler<DialogResultReceivedEventArgs> DialogResultReceived;

        /// <summary>
        /// The type of this dialog
        /// </summary>
        /// <remarks>
        /// This is used by the WindowService to instantiate this dialog
        /// </remarks>
        public static DialogType DialogType { get { return DialogType.Disclaimer; } }
        #endregion

        #region Services

        /// <summary>
        /// Used to provide translations of text
        /// </summary>
        private Core.Lib.Interface.ILocalizationProvider localizationProvider;

        /// <summary>
        /// Used to open dialogs
        /// </summary>
        private readonly IWindowService windowService;
        #endregion

        #region Properties

        /// <summary>
        /// Maps the list of text paragraphs
        /// </summary>
        public ObservableCollection<Paragraph> Paragraphs { get; private set; }

        /// <summary>
        /// Maps the bullet list
        /// </summary>
        public IBulletPointListViewModel BulletPointList { get; private set; }

        /// <summary>
        /// Indicates the result from the dialog
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Should the cancel button be visible
        /// </summary>
        public bool CancelButtonVisible
        {
            get { return cancelButtonVisible; }
            private set
            {
                if (cancelButtonVisible == value)
                {
                    return;
                }
                cancelButtonVisible = value;
                NotifyPropertyChanged(nameof(CancelButtonVisible));
            }
        }

        /// <summary>
        /// Translated text
        /// </summary>
        public string CancelButtonText { get { return localizationProvider.GetTranslation(cancelButtonTextXPath) as string; } }

        /// <summary>
        /// Translated text
        /// </summary>
        public string Caption { get { return localizationProvider.GetTranslation(captionXPath) as string; } }

        /// <summary>
        /// Translated text
        /// </summary>
        public string ConfirmationCheckboxText { get { return localizationProvider.GetTranslation(confirmationCheckboxTextXPath) as string; } }

        /// <summary>
        /// Translated text
        /// </summary>
        public string ConfirmButtonText { get { return localizationProvider.GetTranslation(confirmButtonTextXPath) as string; } }

        /// <summary>
        /// XPath used to translate text
        /// </summary>
        protected internal const string cancelButtonDefaultXPath = "/Core/UserControls/Dialogs/CancelButton";

        /// <summary>
        /// XPath used to translate text
        /// </summary>
        protected internal const string confirmButtonDefaultXPath = "/Core/UserControls/Dialogs/OkButton";

        /// <summary>
        /// Backing field
        /// </summary>
        private string cancelButtonTextXPath;

        /// <summary>
        /// Backing field
        /// </summary>
        private bool cancelButtonVisible;

        /// <summary>
        /// Backing field
        /// </summary>
        private string captionXPath;

        /// <summary>
        /// Backing field
        /// </summary>
        private string confirmationCheckboxTextXPath;

        /// <summary>
        /// Backing field
        /// </summary>
        private string confirmButtonTextXPath;
        #endregion

        #region Commands

        /// <summary>
        /// OnCloseCommand handler
        /// </summary>
        public DelegateCommand<IDisplayable> CancelCommand { get; }

        /// <summary>
        /// OnCloseCommand handler
        /// </summary>
        public DelegateCommand<IDisplayable> ConfirmCommand { get; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localizationProvider">Used to provide translations of text</param>
        /// <param name="windowService">Used to open dialogs</param>
        public DisclaimerDialogViewModel(ILocalizationProvider localizationProvider, IWindowService windowService)
        {
            // The provider is dereferenced by the translated text getters and by HookMonitors, so
            // a null provider fails here or on first binding rather than later.
            this.localizationProvider = localizationProvider;
            this.windowService = windowService;
            Paragraphs = new ObservableCollection<Paragraph>();
            this.cancelButtonVisible = true;
            // Both commands are always executable; the only difference between them is the result
            // passed on, and any enabling by the confirmation checkbox has to come from the view.
            this.CancelCommand = new DelegateCommand<IDisplayable>((obj) => OnButtonPress(obj, MessageBoxResult.Cancel), (obj) => true);
            this.ConfirmCommand = new DelegateCommand<IDisplayable>((obj) => OnButtonPress(obj, MessageBoxResult.OK), (obj) => true);
            // The subscription keeps this view model reachable from the provider until Dispose
            // removes it.
            HookMonitors();
        }
        #endregion

        #region Configure

        /// <summary>
        /// Configures the dialog
        /// </summary>
        public void Configure(DisclaimerDialogConfiguration disclaimerDialogConfiguration)
        {
            // A null configuration leaves empty XPaths, so the caption and checkbox text come from
            // whatever the provider returns for an empty path, and no bullet list is shown.
            captionXPath = (disclaimerDialogConfiguration == null) ? string.Empty : disclaimerDialogConfiguration.CaptionXPath;
            // Clearing before adding lets the same instance be configured again without stacking
            // paragraphs from an earlier call; a null paragraph list leaves the collection empty.
            Paragraphs.Clear();
            if (disclaimerDialogConfiguration != null)
            {
                if (disclaimerDialogConfiguration.Paragraphs != null)
                {
                    disclaimerDialogConfiguration.Paragraphs.ForEach(pargraph => Paragraphs.Add(pargraph));
                }
            }
            confirmationCheckboxTextXPath = (disclaimerDialogConfiguration == null) ? string.Empty : disclaimerDialogConfiguration.ConfirmationCheckboxTextXPath;
            BulletPointList = (disclaimerDialogConfiguration == null) ? null : disclaimerDialogConfiguration.BulletPointList;
            // Reset to the defaults on every call so a later configuration without button paths
            // does not inherit paths from an earlier one.
            confirmButtonTextXPath = "/Core/UserControls/Dialogs/OkButton";
            cancelButtonTextXPath = "/Core/UserControls/Dialogs/CancelButton";
            if (disclaimerDialogConfiguration != null)
            {
                //Overwrite if specified, otherwise leave defaults.
                confirmButtonTextXPath = string.IsNullOrWhiteSpace(disclaimerDialogConfiguration.ConfirmButtonTextXPath) ? "/Core/UserControls/Dialogs/OkButton" : disclaimerDialogConfiguration.ConfirmButtonTextXPath;
                cancelButtonTextXPath = string.IsNullOrWhiteSpace(disclaimerDialogConfiguration.CancelButtonTextXPath) ? "/Core/UserControls/Dialogs/CancelButton" : disclaimerDialogConfiguration.CancelButtonTextXPath;
                // The setter raises a change only when the value differs, so the view updates when
                // a reused dialog changes button visibility.
                CancelButtonVisible = disclaimerDialogConfiguration.CancelButtonVisible;
                // Text properties are computed on demand from the XPaths, so the view has to be
                // told that they now resolve differently. The null branch does not notify, so its
                // empty paths show only once they are first read.
                UpdateStringProperties();
            }
            else
            {
                CancelButtonVisible = true;
            }
            // Resetting to None makes a reused dialog show no choice until a button is pressed, so
            // an earlier OK is not reported again.
            Result = MessageBoxResult.None;

        }
        #endregion

        #region Handle language changes

        /// <summary>
        /// Hook up the user variable monitoring
        /// </summary>
        private void HookMonitors()
        {
            // LanguageChanging is used instead of a changed event so captions are refreshed on
            // each language switch; Dispose removes the handler with an equivalent delegate.
            this.localizationProvider.LanguageChanging += new EventHandler<LanguageChangedEventArgs>(LanguageProvider_LanguageChanging);
        }

        /// <summary>
        /// Handle language changes
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        /// <remarks>
        /// If the user changes the language then update properties.
        /// </remarks>
        private void LanguageProvider_LanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            //Updating all is easier, we know we do not have too many string related properties.
            UpdateStringProperties();
        }

        /// <summary>
        /// Updates all string related properties
        /// </summary>
        private void UpdateStringProperties()
        {
            // All four notifications are raised together because each getter translates again on
            // every read, so the order does not matter.
            NotifyPropertyChanged(nameof(Caption));
            NotifyPropertyChanged(nameof(ConfirmationCheckboxText));
            NotifyPropertyChanged(nameof(ConfirmButtonText));
            NotifyPropertyChanged(nameof(CancelButtonText));
        }

        #endregion

        #region Command handler

        /// <summary>
        /// Handles the button presses
        /// </summary>
        private void OnButtonPress(IDisplayable obj = null, MessageBoxResult result = MessageBoxResult.OK)
        {
            // Result is set before the window closes and before the event is raised, so handlers
            // that read Result or the event args see the same value.
            this.Result = result;
            // Only OK reports true to the window service; Cancel reports false.
            windowService.Close(obj, this.Result == MessageBoxResult.OK);
            // Raised after Close, so subscribers run once the window service has handled the
            // dialog.
            DialogResultReceived?.Invoke(this, new DialogResultReceivedEventArgs() { Result = this.Result });
        }
        #endregion

        #region Disposable implementation

        /// <summary>
        /// Checks if disposable
        /// </summary>
        /// <param name="disposing">If true then the client is calling Dispose, if false then from Finalizer</param>
        /// <remarks>
        /// https://docs.microsoft.com/en-us/dotnet/api/system.idisposable
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // The null check makes a second Dispose harmless, because the first call clears
                // the field.
                if (localizationProvider != null)
                {
                    localizationProvider.LanguageChanging -= new EventHandler<Lib.Events.LanguageChangedEventArgs>(LanguageProvider_LanguageChanging);
                    localizationProvider = null;
                }
            }
        }
        #endregion
    }
}
