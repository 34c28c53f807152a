/*
 * Holds the firmware metadata shown for one source, and each property setter raises a change
 * notification only when the value actually differs. Configure copies drive type, version and
 * visibility from an optional configuration, stores the two translation keys, and then resolves
 * Title and AdditionalInfo through the localization provider. The same lookup runs again whenever
 * the provider raises LanguageChanging, so the localized texts follow language switches without
 * another Configure call. The event subscription made in the constructor is released in Dispose.
 */
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using Core.Lib.Interface;

namespace FirmwareManager.FirmwareLoader
{
    public class FirmwareMetadataViewModel : BaseViewModel, IFirmwareMetadataViewModel
    {
        private string additionalInfo;
        private string driveType;
        private string firmwareVersion;
        private bool isMetadataVisible;
        private bool isVisible;
        private ILocalizationProvider localizationProvider;
        private FirmwareMetadataSource metadataSource;
        private string title;
        /// <summary>
        /// Translation keys handed to the localization provider; they are kept so the texts can be
        /// looked up again after a language change.
        /// </summary>
        private string titleXPath;
        private string additionalInfoXPath;

        /// <summary>
        /// The provider is stored and subscribed to at once, so it must be non-null; Title and
        /// AdditionalInfo are filled only by Configure or a language change.
        /// </summary>
        public FirmwareMetadataViewModel(ILocalizationProvider localizationProvider)
        {
            // Starts visible, with OnlineDrive as the source, until Configure sets another source.
            isVisible = true;

            metadataSource = FirmwareMetadataSource.OnlineDrive;

            this.localizationProvider = localizationProvider;
            SubscribeLanguageChangeEvent();
        }

        public string AdditionalInfo
        {
            get => additionalInfo;
            set
            {
                // The equality check keeps bindings from being notified of unchanged values; every
                // property here follows the same pattern.
                if (value == additionalInfo) return;
                additionalInfo = value;
                NotifyPropertyChanged(nameof(AdditionalInfo));
            }
        }

        public string DriveType
        {
            get => driveType;
            set
            {
                if (value == driveType) return;
                driveType = value;
                NotifyPropertyChanged(nameof(DriveType));
            }
        }

        public string FirmwareVersion
        {
            get => firmwareVersion;
            set
            {
                if (value == firmwareVersion) return;
                firmwareVersion = value;
                NotifyPropertyChanged(nameof(FirmwareVersion));
            }
        }

        public bool IsMetadataVisible
        {
            get => isMetadataVisible;
            set
            {
                if (value == isMetadataVisible) return;
                isMetadataVisible = value;
                NotifyPropertyChanged(nameof(IsMetadataVisible));
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible == value) return;
                isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }

        public FirmwareMetadataSource MetadataSource
        {
            get => metadataSource;
            set
            {
                if (value == metadataSource) return;
                metadataSource = value;
                NotifyPropertyChanged(nameof(MetadataSource));
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (value == title) return;
                title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }

        public void Configure(FirmwareMetadataSource source, MetadataConfiguration configuration = null)
        {
            // With a null configuration, DriveType, FirmwareVersion and both keys become null and
            // IsMetadataVisible becomes false, so Configure(source) alone clears earlier metadata.
            DriveType = configuration?.DriveType;
            FirmwareVersion = configuration?.FirmwareVersion;
            IsMetadataVisible = configuration?.IsMetadataVisible ?? false;
            MetadataSource = source;
            titleXPath = configuration?.TitleXPath;
            additionalInfoXPath = configuration?.AdditionalInfoXPath;

            // Runs only after the keys are stored, because it reads them to look up the
            // translations.
            UpdateProperties();
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the handler takes this instance off the provider's event; setting the field
            // to null makes a second Dispose do nothing.
            if (disposing && localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= OnLanguageChanging;
                localizationProvider = null;
            }
        }

        private void SubscribeLanguageChangeEvent()
        {
            localizationProvider.LanguageChanging += OnLanguageChanging;
        }

        private void OnLanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            Title = localizationProvider.GetTranslation(titleXPath);
            AdditionalInfo = localizationProvider.GetTranslation(additionalInfoXPath);
        }
    }
}
