namespace FirmwareManager.FirmwareLoader
{
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.ViewModel;
    using FirmwareManager.Common.Models;

    /// <summary>
    /// Metadata view model.
    /// </summary>
    public class FirmwareMetadataViewModel : BaseViewModel, IFirmwareMetadataViewModel
    {
        #region Fields

        private string additionalInfo;
        private string additionalInfoXPath;
        private string driveType;
        private string firmwareVersion;
        private bool isMetadataVisible = false;
        private bool isVisible = true;
        private ILocalizationProvider localizationProvider;
        private FirmwareMetadataSource metadataSource = FirmwareMetadataSource.OnlineDrive;
        private string title;
        private string titleXPath;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareMetadataViewModel"/> class.
        /// </summary>
        /// <param name="localizationProvider">The localization provider.</param>
        public FirmwareMetadataViewModel(
            ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
            // Subscribing here means language changes re-translate the texts for the life of the
            // instance, until Dispose unsubscribes.
            this.InitializeLocalizationProvider();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the version of Additional Information.
        /// </summary>
        /// <value>
        /// The additional information.
        /// </value>
        public string AdditionalInfo
        {
            get => this.additionalInfo;

            set
            {
                // The equality check keeps bindings from being notified when the translated text
                // is unchanged.
                if (value == this.additionalInfo)
                {
                    return;
                }

                this.additionalInfo = value;
                this.NotifyPropertyChanged(nameof(AdditionalInfo));
            }
        }

        /// <summary>
        /// Gets or sets the drive type message.
        /// </summary>
        /// <value>
        /// The drive type message.
        /// </value>
        public string DriveType
        {
            get => this.driveType;

            set
            {
                if (value == this.driveType)
                {
                    return;
                }

                this.driveType = value;
                this.NotifyPropertyChanged(nameof(DriveType));
            }
        }

        /// <summary>
        /// Gets or sets the firmware version message.
        /// </summary>
        /// <value>
        /// The firmware version message.
        /// </value>
        public string FirmwareVersion
        {
            get => this.firmwareVersion;

            set
            {
                if (value == this.firmwareVersion)
                {
                    return;
                }

                this.firmwareVersion = value;
                this.NotifyPropertyChanged(nameof(FirmwareVersion));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is Metadata visible.
        /// </summary>
        /// <value>
        /// The is Metadata visible.
        /// </value>
        public bool IsMetadataVisible
        {
            get => this.isMetadataVisible;

            set
            {
                if (value == this.isMetadataVisible)
                {
                    return;
                }

                this.isMetadataVisible = value;
                this.NotifyPropertyChanged(nameof(IsMetadataVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show <see cref="FirmwareMetadataViewModel"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get => this.isVisible;
            set
            {
                if (this.isVisible == value)
                {
                    return;
                }

                this.isVisible = value;
                this.NotifyPropertyChanged(nameof(this.IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets the metadata source online or offline.
        /// </summary>
        /// <value>
        /// The metadata source.
        /// </value>
        public FirmwareMetadataSource MetadataSource
        {
            get => this.metadataSource;

            set
            {
                // Only a real change of source raises the notification.
                if (value != this.metadataSource)
                {
                    this.metadataSource = value;
                    this.NotifyPropertyChanged(nameof(MetadataSource));
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the Firmware.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get => this.title;

            set
            {
                if (value == this.title)
                {
                    return;
                }

                this.title = value;
                this.NotifyPropertyChanged(nameof(Title));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Configures the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="configuration">The configuration.</param>
        public void Configure(
           FirmwareMetadataSource source,
           MetadataConfiguration configuration = null)
        {
            // A null configuration clears drive type and firmware version and hides the metadata,
            // so calling Configure again never keeps values from an earlier call.
            this.DriveType = configuration?.DriveType;
            this.FirmwareVersion = configuration?.FirmwareVersion;
            this.IsMetadataVisible = configuration?.IsMetadataVisible ?? false;
            this.MetadataSource = source;
            this.titleXPath = configuration?.TitleXPath;
            this.additionalInfoXPath = configuration?.AdditionalInfoXPath;
            // Runs last so the texts are looked up with the XPaths just stored; before the first
            // Configure both XPaths are null and the lookup receives null.
            this.SetLocalizedTexts();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The provider is set to null after unsubscribing, so a second Dispose does nothing;
            // any later call to SetLocalizedTexts would then fail on the null provider.
            if (disposing && this.localizationProvider != null)
            {
                this.localizationProvider.LanguageChanging -= this.OnLanguageChanged;
                this.localizationProvider = null;
            }
        }

        private void InitializeLocalizationProvider()
        {
            this.localizationProvider.LanguageChanging += this.OnLanguageChanged;
        }

        /// <summary>
        /// Handles LanguageChanging, so the texts are looked up again with the stored XPaths
        /// whenever the language switches.
        /// </summary>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.SetLocalizedTexts();
        }

        private void SetLocalizedTexts()
        {
            // Both texts are looked up again on every call, so a language change swaps the visible
            // title and info without reconfiguring.
            this.Title = this.localizationProvider.GetTranslation(this.titleXPath);
            this.AdditionalInfo = this.localizationProvider.GetTranslation(this.additionalInfoXPath);
        }

        #endregion Methods
    }
}
