using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Core.UserControls.DisclaimerDialogServices
{
    /// <summary>
    /// View model for a list with a title and a set of bullet points
    /// </summary>
    public class BulletPointListViewModel : BaseViewModel, IBulletPointListViewModel
    {
        #region Fields
        private readonly ILocalizationProvider localizationProvider;

        private List<string> bulletPointXPaths;
        private string listTitle;
        private string listTitleXPath;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localizationProvider">The localization provider</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BulletPointListViewModel(ILocalizationProvider localizationProvider) : base()
        {
            this.localizationProvider = localizationProvider;
            BulletPoints = new ObservableCollection<string>();

            SubscribeToLanguageLoaded();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The collection of bullet points to display
        /// </summary>
        public ObservableCollection<string> BulletPoints { [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The title of this list
        /// </summary>
        public string ListTitle
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => listTitle ?? string.Empty;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Only a real change raises PropertyChanged, so re-translating to the same text
                // does not refresh bindings.
                if (listTitle != value)
                {
                    listTitle = value;
                    NotifyPropertyChanged(nameof(ListTitle));
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the title and bullet points through the given text resource strings
        /// </summary>
        /// <param name="listTitleXPath">The title of the list</param>
        /// <param name="bulletPointXPaths">The bullet points making up the list</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Initialize(string listTitleXPath, List<string> bulletPointXPaths)
        {
            this.listTitleXPath = listTitleXPath;
            // The list is kept by reference. Later changes the caller makes to it show up at the
            // next language change.
            this.bulletPointXPaths = bulletPointXPaths;

            // Translates right away so the texts appear without waiting for the first language
            // event.
            HandleLanguageChange();
        }

        /// <summary>
        /// Cleans up resources
        /// </summary>
        /// <param name="disposing">Indicates whether this instance is disposing or not.</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Removes the handler added in the constructor. Otherwise the provider's event keeps
            // this instance alive and keeps calling it after disposal.
            if (disposing)
                localizationProvider.LanguageChanging -= HandleLanguageChange;

            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Subscribes to the language changing event
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SubscribeToLanguageLoaded()
        {
            // Subscribed once per instance, in the constructor. Dispose must stay the matching
            // removal.
            localizationProvider.LanguageChanging += HandleLanguageChange;
        }

        /// <summary>
        /// Handles the scenario where the language was changed
        /// </summary>
        /// <param name="sender">The object that sent this event</param>
        /// <param name="e">The language changed event arguments</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleLanguageChange(object sender, LanguageChangedEventArgs e)
        {
            // The event arguments are ignored. The texts are read again from the provider's
            // current language.
            HandleLanguageChange();
        }

        /// <summary>
        /// Handles the scenario where the language was changed
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HandleLanguageChange()
        {
            // Clearing first makes a language change replace the old texts instead of appending to
            // them. Without it the list would double on every switch.
            BulletPoints.Clear();

            ListTitle = (string)localizationProvider.GetTranslation(listTitleXPath);

            // Before Initialize the key list is null, so only the title is looked up and the
            // bullet list stays empty.
            bulletPointXPaths?.ForEach(AddTranslatedBulletPoint);
        }

        /// <summary>
        /// Adds a translated bullet point to the list of bullet points
        /// </summary>
        /// <param name="textResource">The text resource to translate</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddTranslatedBulletPoint(string textResource)
        {
            // Keys are trimmed before lookup, so surrounding whitespace in a key is ignored. A
            // null entry in the list throws here.
            BulletPoints.Add((string)localizationProvider.GetTranslation(textResource.Trim()));
        }
        #endregion
    }
}
