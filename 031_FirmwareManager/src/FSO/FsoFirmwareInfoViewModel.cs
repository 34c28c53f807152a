/*
 * Exposes a firmware entry's state, type, version, title and extra info as bindable properties
 * that raise change notifications. Configure stores the state, type and version directly, keeps
 * the untranslated title and info keys, and then translates them through the localization
 * provider. The constructor subscribes to the provider's LanguageChanging event, so the same keys
 * are translated again whenever the language changes. Dispose removes that subscription and drops
 * the provider, so Configure must not be called after Dispose.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using System;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareInfoViewModel : BaseViewModel, IFsoFirmwareInfoViewModel, IDisposable
    {
        private string additionalInfo;
        private bool isVisible;
        private ILocalizationProvider localizationProvider;
        private FsoFirmwareState state;
        private string title;
        private string type;
        private string version;

        /// <summary>
        /// Untranslated keys kept beside the translated Title and AdditionalInfo, so the text can
        /// be rebuilt from them on every language change.
        /// </summary>
        private string rawTitle;
        private string rawAdditionalInfo;

        public string AdditionalInfo 
        { 
            get => additionalInfo; 
            set
            {
                // Notifies only on a real change; string inequality compares text, so assigning
                // the same text again raises nothing.
                if (value != additionalInfo)
                {
                    additionalInfo = value;
                    NotifyPropertyChanged(nameof(AdditionalInfo));
                }
            }
        }

        public bool IsVisible 
        { 
            get => isVisible; 
            set
            {
                if (value != isVisible)
                {
                    isVisible = value;
                    NotifyPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public FsoFirmwareState State 
        { 
            get => state; 
            set
            {
                if(value != state)
                {
                    state = value;
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        public string Title 
        { 
            get => title;
            set
            {
                if(value != title)
                {
                    title = value;
                    NotifyPropertyChanged(nameof(Title));
                }
            }
        }

        public string Type
        {
            get => type; 
            set
            {
                if(value != type)
                {
                    type = value;
                    NotifyPropertyChanged(nameof(Type));
                }
            }
        }
        public string Version
        { 
            get => version;
            set
            {
                if (value != version)
                {
                    version = value;
                    NotifyPropertyChanged(nameof(Version));
                }
            }
        }

        public FsoFirmwareInfoViewModel(ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
            LinkEvents();
            // Written to the field rather than the property, so no IsVisible notification fires
            // during construction; every instance starts visible.
            isVisible = true;
        }

        public void Configure(FsoFirmwareState firmwareState)
        {
            // Passes empty strings for the other values, so Type and Version are cleared, and
            // Title and AdditionalInfo become whatever the provider returns for an empty key.
            Configure(firmwareState, string.Empty , string.Empty, string.Empty, string.Empty);
        }

        public void Configure(FsoFirmwareState firmwareState, string firmwareType, string firmwareVersion, string titleXPath, string additionalInfoXPath)
        {
            State = firmwareState;
            Type = firmwareType;
            Version = firmwareVersion;
            // The raw keys must be stored before UpdateLocalization, which reads them.
            rawTitle = titleXPath;
            rawAdditionalInfo = additionalInfoXPath;
            UpdateLocalization();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After the first Dispose the provider is null, so a second call skips this block.
                if(localizationProvider != null)
                {
                    localizationProvider.LanguageChanging -= LanguageProvider_LanguageChanged;
                    localizationProvider = null;
                }
            }
        }

        private void LinkEvents()
        {
            localizationProvider.LanguageChanging += LanguageProvider_LanguageChanged;
        }

        private void LanguageProvider_LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            UpdateLocalization();
        }

        private void UpdateLocalization()
        {
            // Both texts are recomputed from the raw keys each time, and the setters notify only
            // if a translation actually differs.
            Title = localizationProvider.GetTranslation(rawTitle);
            AdditionalInfo = localizationProvider.GetTranslation(rawAdditionalInfo);
        }
    }
}
