namespace FirmwareManager.FirmwareLoader
{
    using System;
    using System.Linq;
    using Core.Lib;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.ViewModel;

    /// <summary>
    /// The device details view model.
    /// </summary>
    public class DeviceDetailsViewModel : BaseViewModel, IDeviceDetailsViewModel
    {
        /// <summary>
        /// The localization provider.
        /// </summary>
        private readonly ILocalizationProvider localizationProvider;

        /// <summary>
        /// The device container.
        /// </summary>
        private IDeviceContainer deviceContainer;

        /// <summary>
        /// The device customization detected;
        /// </summary>
        private string deviceCustomizationDetected;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDetailsViewModel"/> class.
        /// </summary>
        /// <param name="deviceMetadataViewModel">The device Metadata view model.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        public DeviceDetailsViewModel(IFirmwareMetadataViewModel deviceMetadataViewModel, ILocalizationProvider localizationProvider)
        {
            // Language subscription is made only when a provider is supplied; the handler
            // re-raises the customization text so bindings pick up the new language.
            this.DeviceMetadataViewModel = deviceMetadataViewModel;
            if (localizationProvider != null)
            {
                this.localizationProvider = localizationProvider;
                this.localizationProvider.LanguageChanging += this.OnLanguageChanged;
            }
        }

        /// <summary>
        /// Gets the device customization detected.
        /// </summary>
        public string DeviceCustomizationDetected
        {
            get
            {
                if (!this.IsCustomizationDetected())
                {
                    return string.Empty;
                }

                // The backing field is not read here; the text is rebuilt on every get, so a
                // property-changed notification alone refreshes it. Serial containers report "OEM
                // firmware", all others "customized firmware".
                return this.localizationProvider.GetTranslation(this.deviceContainer is ISerialDeviceContainer ? "OEM firmware" : "customized firmware");
            }

            private set
            {
                if (value != this.deviceCustomizationDetected)
                {
                    this.deviceCustomizationDetected = value;
                    this.NotifyPropertyChanged("DeviceCustomizationDetected");
                }
            }
        }

        /// <summary>
        /// Gets the Metadata view model.
        /// </summary>
        public IFirmwareMetadataViewModel DeviceMetadataViewModel { get; private set; }

        /// <summary>
        /// Configure the metadata details.
        /// </summary>
        public void Configure()
        {
            // Connection or device changes can flip the customization text, so the binding is told
            // to re-read it before the metadata is reconfigured.
            this.NotifyPropertyChanged("DeviceCustomizationDetected");

            // Without a connected device the version is looked up by the generic
            // "SystemSoftwareVersion" metadata name instead of a name built from the device.
            if (!this.IsApplication())
            {
                this.DeviceMetadataViewModel.Configure(FirmwareManager.Common.Models.FirmwareMetadataSource.OnlineDrive, new MetadataConfiguration("SystemSoftwareVersion", "Firmware version"));
                return;
            }

            // Keeps the first two space-separated parts, joined by a dot. Example: "1.2 345 678"
            // gives "1.2.345"; a single part "1.2" stays "1.2".
            var parts = this.deviceContainer.SystemSoftwareVersion.Split(' ');
            string metadataName = string.Join(".", parts.Take(2));
            this.DeviceMetadataViewModel.Configure(FirmwareManager.Common.Models.FirmwareMetadataSource.OnlineDrive, new MetadataConfiguration(string.Empty, this.deviceContainer.Kind, metadataName, true, "Firmware version"));
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="deviceContainer">The device container.</param>
        public void Initialize(IDeviceContainer deviceContainer)
        {
            this.deviceContainer = deviceContainer;
            if (this.deviceContainer != null)
            {
                // Unsubscribing first keeps repeated Initialize calls on the same container from
                // attaching the handlers twice.
                this.deviceContainer.Unsubscribe(this.OnConnectionChanged);
                this.deviceContainer.Subscribe(this.OnConnectionChanged);
                this.deviceContainer.DeviceChanged -= this.OnDeviceChanged;
                this.deviceContainer.DeviceChanged += this.OnDeviceChanged;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by this instance and optionally
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.deviceContainer != null)
                {
                    this.deviceContainer.Unsubscribe(this.OnConnectionChanged);
                    this.deviceContainer.DeviceChanged -= this.OnDeviceChanged;
                    // This view model owns the container passed to Initialize and disposes it with
                    // itself.
                    this.deviceContainer.Dispose();
                    this.deviceContainer = null;
                }

                if (this.DeviceMetadataViewModel != null)
                {
                    this.DeviceMetadataViewModel.Dispose();
                    this.DeviceMetadataViewModel = null;
                }

                if (this.localizationProvider != null)
                {
                    this.localizationProvider.LanguageChanging -= this.OnLanguageChanged;
                }
            }

            // Base cleanup runs after this class has detached its handlers.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Determines whether the running software mode is application.
        /// </summary>
        /// <returns><c>true</c> if the running software mode is application; otherwise, <c>false</c>.</returns>
        private bool IsApplication()
        {
            // The running mode counts as application only while the container exists and reports a
            // connection.
            var serialContainer = this.deviceContainer;
            if (serialContainer == null)
            {
                return false;
            }

            return serialContainer.IsConnected;
        }

        /// <summary>
        /// Determines whether the customization is detected or not.
        /// </summary>
        /// <returns>True if the customization is detected, otherwise false</returns>
        private bool IsCustomizationDetected()
        {
            // Customization is reported only while connected; any one of the three identifiers
            // being non-empty is enough.
            if (!this.IsApplication())
            {
                return false;
            }

            if (!string.IsNullOrEmpty(this.deviceContainer.InternalApplicationId))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(this.deviceContainer.ApplicationId))
            {
                return true;
            }

            return !string.IsNullOrEmpty(this.deviceContainer.CustomizationPackVersion);
        }

        /// <summary>
        /// Raises on the connection state changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArgs">Conection changing event arguments</param>
        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs eventArgs)
        {
            this.Configure();
        }

        /// <summary>
        /// Raises on the device changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnDeviceChanged(object sender, EventArgs eventArgs)
        {
            this.Configure();
        }

        /// <summary>
        /// Raises when the language is updated.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArgs">Language changed arguments</param>
        private void OnLanguageChanged(object sender, LanguageChangedEventArgs eventArgs)
        {
            this.NotifyPropertyChanged("DeviceCustomizationDetected");
        }
    }
}
