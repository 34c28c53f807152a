using FirmwareManager.Common.Providers;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FaultFixingUserInterface.ViewModels
{
    /// <summary>
    /// ViewModel to display fixing settings in the HMI.
    /// </summary>
    public class FaultFixingSettingsViewModel : Core.Lib.ViewModel.BaseViewModel, IFaultFixingSettingsViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultFixingSettingsViewModel" /> class.
        /// </summary>
        public FaultFixingSettingsViewModel()
        {
            // Automatic backup can be switched from the start; the enabled flag only governs
            // whether the option may be changed, not its value.
            this.AutomaticBackupEnabled = true;
            // Both options start switched on. The chained assignment sets AutomaticBackup first,
            // then LoadFixingPackage to the same value, so each raises its own change
            // notification.
            this.LoadFixingPackage = this.AutomaticBackup = true;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Indicates whether we dispose this instance.
        /// </summary>
        private readonly bool disposed;

        /// <summary>
        /// The automatic backup.
        /// </summary>
        private bool automaticBackup;

        /// <summary>
        /// The automatic backup enabled.
        /// </summary>
        private bool automaticBackupEnabled;

        /// <summary>
        /// The backup parameter file name provider.
        /// </summary>
        private IBackupFileNameProvider backupParameterFileNameProvider;

        /// <summary>
        /// The load fixing package.
        /// </summary>
        private bool loadFixingPackage;

        /// <summary>
        /// The load fixing package enabled.
        /// </summary>
        private bool loadFixingPackageEnabled;

        /// <summary>
        /// The set localization backup file delegate command.
        /// </summary>
        private DelegateCommand setLocalizationBackupFileDelegateCommand;

        /// <summary>
        /// The settings back.
        /// </summary>
        private DelegateCommand settingsButton;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [automatic backup].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic backup]; otherwise, <c>false</c>.
        /// </value>
        public bool AutomaticBackup
        {
            get => this.automaticBackup;

            set
            {
                // Assigning the current value again raises no notification, so bindings are only
                // refreshed on a real change.
                if (value != this.automaticBackup)
                {
                    this.automaticBackup = value;
                    this.NotifyPropertyChanged(nameof(this.AutomaticBackup));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic backup enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic backup enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool AutomaticBackupEnabled
        {
            get => this.automaticBackupEnabled;

            set
            {
                // Only a real change is stored and announced; repeating the same value is ignored.
                if (value != this.automaticBackupEnabled)
                {
                    this.automaticBackupEnabled = value;
                    this.NotifyPropertyChanged(nameof(this.AutomaticBackupEnabled));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [load fixing package].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [load fixing package]; otherwise, <c>false</c>.
        /// </value>
        public bool LoadFixingPackage
        {
            get => this.loadFixingPackage;

            set
            {
                // Same rule as the other flags: unchanged values raise no notification.
                if (value != this.loadFixingPackage)
                {
                    this.loadFixingPackage = value;
                    this.NotifyPropertyChanged(nameof(this.LoadFixingPackage));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [load fixing package enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [load fixing package enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool LoadFixingPackageEnabled
        {
            get => this.loadFixingPackageEnabled;

            set
            {
                // An unchanged value is neither stored again nor announced.
                if (value != this.loadFixingPackageEnabled)
                {
                    this.loadFixingPackageEnabled = value;
                    this.NotifyPropertyChanged(nameof(this.LoadFixingPackageEnabled));
                }
            }
        }

        /// <summary>
        /// Gets the path backup file.
        /// </summary>
        /// <value>
        /// The path backup file.
        /// </value>
        public string PathBackupFile => this.backupParameterFileNameProvider?.Path ?? string.Empty;

        /// <summary>
        /// Gets or sets the set localization backup file command.
        /// </summary>
        /// <value>
        /// The set localization backup file command.
        /// </value>
        public DelegateCommand SetLocalizationBackupFileCommand { get => this.setLocalizationBackupFileDelegateCommand; set => this.setLocalizationBackupFileDelegateCommand = value; }

        /// <summary>
        /// Gets or sets the settings back.
        /// </summary>
        /// <value>
        /// The settings back.
        /// </value>
        public DelegateCommand SettingsButton { get => this.settingsButton; set => this.settingsButton = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the specified backup parameter file name provider.
        /// </summary>
        /// <param name="backupParameterFileNameProvider">The backup parameter file name provider.</param>
        public void Initialize(IBackupFileNameProvider backupParameterFileNameProvider)
        {
            // The provider is stored even when null; PathBackupFile then yields an empty string
            // instead of throwing.
            this.backupParameterFileNameProvider = backupParameterFileNameProvider;
            // Subscribing keeps PathBackupFile in step with the provider's Path. Calling
            // Initialize twice subscribes twice and leaves any earlier provider subscribed,
            // because nothing is removed here first.
            if (backupParameterFileNameProvider != null)
            {
                backupParameterFileNameProvider.PropertyChanged += this.BackupParameterFileNameProvider_PropertyChanged;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag is readonly and never set, so this guard is always passed; the
            // null check and null assignment below keep a repeated call harmless.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unsubscribing stops the provider's event from keeping this view model
                    // reachable after disposal.
                    if (this.backupParameterFileNameProvider != null)
                    {
                        this.backupParameterFileNameProvider.PropertyChanged -= this.BackupParameterFileNameProvider_PropertyChanged;
                    }

                    // Once cleared, PathBackupFile returns an empty string.
                    this.backupParameterFileNameProvider = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles the <see cref="System.ComponentModel.PropertyChangedEventArgs" /> event of the BackupParameterFileNameProvider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void BackupParameterFileNameProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Path change is forwarded, renamed to PathBackupFile so views bound to this
            // view model refresh; other provider properties are ignored.
            if (e != null && e.PropertyName == nameof(IBackupFileNameProvider.Path))
            {
                this.NotifyPropertyChanged(nameof(this.PathBackupFile));
            }
        }
    }
}
