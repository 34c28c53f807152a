/*
 * Holds the state of a compatibility notice shown before an upload: an arrow icon, a title, a
 * description, a start-button text, an optional acknowledgement checkbox, visibility flags and a
 * start command. The Configure overloads store localization keys and flags, then raise change
 * notifications. The text getters translate their keys on every read, so a language change only
 * has to re-raise those notifications. Changing IsAcknowledged publishes a
 * CompatibilityAcknowledgedUIEvent, and running the start command publishes a
 * StartUploadingCommandRaisedUIEvent, both tagged with the identifier that Initialize stores.
 * Initialize also supplies the drive container whose drive name is inserted into the description.
 */
using Core.Lib.Events;
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Lib.Interface;
using System.Runtime.CompilerServices;
using Core.Lib.ViewModel;
using FirmwareManager.FirmwareLoader.Models;
using System.Globalization;

namespace FirmwareManager.FirmwareLoader
{
    public class CompatibilityInfoViewModel : BaseViewModel, ICompatibilityInfoViewModel, FSO.IFsoCompatibilityInfoViewModel
    {
        #region Private Fields
        private readonly IEventAggregator mEventAggregator;
        /// <summary>
        /// Holds a localization key, not display text; AcknowledgementText translates it on each
        /// read. The title, button-text and description fields below work the same way.
        /// </summary>
        private string mAcknowledgementText;
        private StartUploadingIcon mArrow;
        private bool mIsAcknowledged;
        private bool mIsAcknowledgementVisible;
        private bool mIsVisible;
        private ILocalizationProvider mLocalizationProvider;
        /// <summary>
        /// Set by Initialize and attached to every event this view model publishes, so subscribers
        /// can tell which shared view model a message came from.
        /// </summary>
        private Guid mSharedViewModelIdentifier;
        private bool mStartButtonEnabled;
        private bool mStartButtonVisible;
        private string mTitle;
        private string mUploadingButtonText;
        private string mUploadingDescription;
        private readonly DelegateCommand mStartUploadingCommand;
        private IUiDriveContainer mDriveContainer;
        #endregion

        #region Properties
        public string AcknowledgementText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetTranslation(mAcknowledgementText);
            }
        }

        public StartUploadingIcon Arrow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mArrow;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mArrow != value)
                {
                    mArrow = value;
                    NotifyPropertyChanged("Arrow");
                }
            }
        }

        public bool IsAcknowledged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mIsAcknowledged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsAcknowledged == value)
                {
                    return;
                }

                mIsAcknowledged = value;
                NotifyPropertyChanged("IsAcknowledged");

                // Publishes only when the value actually changed, because the guard above returns
                // early for an unchanged value.
                IdentifiableEventArgs<CompatibilityAcknowledged> evnt = new IdentifiableEventArgs<CompatibilityAcknowledged>(mSharedViewModelIdentifier, (CompatibilityAcknowledged)IsAcknowledged);
                mEventAggregator.GetEvent<CompatibilityAcknowledgedUIEvent>().Publish(evnt);
                // CanAcknowledgeChange reads IsAcknowledged, so the command must re-query whether
                // it can run each time the acknowledgement flips.
                StartUploadingCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsAcknowledgementVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mIsAcknowledgementVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsAcknowledgementVisible != value)
                {
                    mIsAcknowledgementVisible = value;
                    NotifyPropertyChanged("IsAcknowledgementVisible");
                }
            }
        }

        public bool IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mIsVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mIsVisible != value)
                {
                    mIsVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        public bool StartButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mStartButtonEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mStartButtonEnabled != value)
                {
                    mStartButtonEnabled = value;
                    NotifyPropertyChanged("StartButtonEnabled");
                }
            }
        }

        public bool StartButtonVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mStartButtonVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (mStartButtonVisible != value)
                {
                    mStartButtonVisible = value;
                    NotifyPropertyChanged("StartButtonVisible");
                }
            }
        }

        public DelegateCommand StartUploadingCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mStartUploadingCommand;
            }
        }

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetTranslation(mTitle);
            }
        }

        public string UploadingButtonText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return GetTranslation(mUploadingButtonText);
            }
        }

        public string UploadingDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string translation = GetTranslation(mUploadingDescription);

                // A blank or missing translation returns empty here, so string.Format below is
                // never called with a blank format string.
                if (string.IsNullOrWhiteSpace(translation))
                {
                    return string.Empty;
                }

                // The drive name fills placeholder {0}; for example "Upload to {0}" with drive
                // name X gives "Upload to X". A missing container or drive passes null, which
                // formats as an empty string. A translation that uses an index above {0} would
                // throw FormatException.
                return string.Format(CultureInfo.CurrentCulture, translation, mDriveContainer?.Drive?.Name);
            }
        }
        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompatibilityInfoViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider)
        {
            // Visible and enabled by default; the acknowledgement flags start false, so the
            // command can run before any Configure call.
            mIsVisible = true;
            mStartButtonEnabled = true;
            mStartButtonVisible = true;

            mEventAggregator = eventAggregator;
            mLocalizationProvider = localizationProvider;

            // A null provider is allowed; every translated text then reads as empty through
            // GetTranslation.
            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanging;
            }
            // The command runs AcknowledgeChange, but only while CanAcknowledgeChange returns
            // true.
            mStartUploadingCommand = new DelegateCommand(AcknowledgeChange, CanAcknowledgeChange);
        }
        #endregion

        #region Initialization
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearConfiguration()
        {
            // The three-argument overload hides the start button, so the lines below turn it back
            // on after the texts are cleared.
            Configure(
                StartUploadingIcon.RightArrow,
                string.Empty,
                string.Empty);

            IsVisible = true;
            StartButtonVisible = true;
            StartButtonEnabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, string titleXPath)
        {
            // Hides the acknowledgement and marks it as already given, so the start command is not
            // blocked by it.
            Configure(icon, uploadingDescriptionXPath, uploadingButtonXPath, false, true, string.Empty, titleXPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string titleXPath)
        {
            Configure(icon, uploadingDescriptionXPath, string.Empty, false, true, string.Empty, titleXPath);
            // Has to come after the call above, because the seven-argument overload always sets
            // StartButtonVisible back to true.
            StartButtonVisible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, bool isAcknowledgementVisible, bool isAcknowledgeInitial, string acknowledgementTextXPath, string titleXPath)
        {
            Arrow = icon;
            // Set before IsAcknowledged, so the RaiseCanExecuteChanged inside that setter already
            // sees the new visibility. If IsAcknowledged changes here, its event is published
            // before the keys below are stored.
            IsAcknowledgementVisible = isAcknowledgementVisible;
            IsAcknowledged = isAcknowledgeInitial;

            mUploadingDescription = uploadingDescriptionXPath;
            mAcknowledgementText = acknowledgementTextXPath;
            mUploadingButtonText = uploadingButtonXPath;
            mTitle = titleXPath;

            // The key fields have no setters of their own, so bindings must be told here that the
            // translated texts changed.
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("UploadingButtonText");
            NotifyPropertyChanged("UploadingDescription");
            NotifyPropertyChanged("AcknowledgementText");
            // The IsAcknowledgementVisible setter does not refresh the command. This call makes it
            // re-evaluate CanAcknowledgeChange even when IsAcknowledged did not change.
            StartUploadingCommand.RaiseCanExecuteChanged();

            // Every configuration ends shown, with a visible and enabled start button, whatever
            // earlier calls had set.
            IsVisible = true;
            StartButtonVisible = true;
            StartButtonEnabled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer)
        {
            // Nothing else assigns these fields. Until this runs, the description has no drive
            // name and events carry the default Guid.
            mDriveContainer = driveContainer;
            mSharedViewModelIdentifier = sharedViewModelIdentifer;
        }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Detaches the handler that the constructor attached. Clearing the reference also
            // makes later text reads return empty.
            if (mLocalizationProvider != null)
            {
                mLocalizationProvider.LanguageChanging -= LocalizationProvider_LanguageChanging;
            }
            mLocalizationProvider = null;
        }
        #endregion

        #region Command Handler
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanAcknowledgeChange()
        {
            // Blocks the start only when an acknowledgement is shown and not yet given. Visible
            // and unticked gives false; visible and ticked gives true; hidden gives true in either
            // case.
            if (IsAcknowledgementVisible && !IsAcknowledged)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTranslation(string text)
        {
            // Empty or whitespace keys, and a disposed or missing provider, both yield an empty
            // string rather than a lookup.
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            if (mLocalizationProvider == null)
            {
                return string.Empty;
            }

            return mLocalizationProvider.GetTranslation(text);
        }
        #endregion

        #region Event Handling
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The getters translate on every read, so raising these notifications is enough for
            // bindings to fetch text in the new language.
            NotifyPropertyChanged("Title");
            NotifyPropertyChanged("UploadingButtonText");
            NotifyPropertyChanged("UploadingDescription");
            NotifyPropertyChanged("AcknowledgementText");

            StartUploadingCommand.RaiseCanExecuteChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AcknowledgeChange()
        {
            // Sends only the shared identifier. Starting the upload is left to whoever subscribes
            // to this event.
            mEventAggregator.GetEvent<StartUploadingCommandRaisedUIEvent>().Publish(new IdentifiableEventArgs(mSharedViewModelIdentifier));
        }
        #endregion
    }
}
