using Core.Lib.IniParsing;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace EthernetScannerTool
{
    /// <summary>
    /// View model of opc server configuration.
    /// </summary>
    public class OpcServerConfigurationViewModel : BaseViewModel
    {
        private const string LiveHeartBeat = "LiveHeartBeat_timeout";
        /// <summary>
        /// Heartbeat timeouts are accepted from 0 to 200; 0 also serves as the value used when the
        /// entry is empty.
        /// </summary>
        private const int MaxHeartBeatTimeout = 200;
        private const int MinHeartBeatTimeout = 0;
        private readonly IIniFileHandler iniFileHandlerDacEth;
        private bool cancelButtonEnabled;
        private IEventAggregator eventAggregator;
        private bool isFixedValid;
        private bool isLocalValid;
        private bool isValid;
        private bool saveButtonEnabled;
        private IValueValidatorMessage validatorMessage;
        private bool valueChangesMade;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="iniFileHandler">IIniFileHandler instance.</param>
        /// <param name="dacEthSecureFileHandler">IIniFileHandler instance.</param>
        /// <param name="eventAggregator">IEvenAggregator instance.</param>
        /// <param name="validatorMessage">Validator message.</param>
        public OpcServerConfigurationViewModel(
            IIniFileHandler iniFileHandler,
            IIniFileHandler dacEthSecureFileHandler,
            IEventAggregator eventAggregator,
            IValueValidatorMessage validatorMessage)
        {
            this.eventAggregator = eventAggregator;
            this.validatorMessage = validatorMessage;
            iniFileHandlerDacEth = iniFileHandler;

            HttpTimeoutViewModel = new HttpTimeoutViewModel(iniFileHandler, eventAggregator, validatorMessage);
            // Certificate settings come from a separate INI file handler, while the timeouts and
            // heartbeat use the main one.
            CertificateSettingsViewModel = new CertificateSettingsViewModel(dacEthSecureFileHandler, eventAggregator);

            LocalHeartBeat = new IniParameterViewModel(
                iniFileHandler,
                eventAggregator,
                Constants.str_LocalSegment,
                LiveHeartBeat,
                1);

            FixedHeartBeat = new IniParameterViewModel(
                iniFileHandler,
                eventAggregator,
                Constants.str_FixedURL,
                LiveHeartBeat,
                1);

            // Each tracked item change reruns the Save and Cancel state check; the subscription is
            // removed in Dispose.
            eventAggregator?.GetEvent<TrackedChangedEvent>()?.Subscribe(OnTrackedChanged);
            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);
            SaveButtonEnabled = false;
            CancelButtonEnabled = false;
            ValueChangesMade = false;
            // Setting IsValid also calls OnTrackedChanged, so both buttons start in a state
            // computed from the loaded data.
            IsValid = true;

            if (iniFileHandlerDacEth != null)
            {
                // Assigning through the setters runs validation on the loaded values, and may show
                // messages for bad values already in the file.
                TextFenaFixedHeartBeat = iniFileHandlerDacEth.Get(Constants.str_FixedURL, LiveHeartBeat);
                TextFenaLocalHeartBeat = iniFileHandlerDacEth.Get(Constants.str_LocalSegment, LiveHeartBeat);
            }
        }

        /// <summary>
        /// Holds the value if cancel is enabled or not.
        /// </summary>
        public bool CancelButtonEnabled
        {
            get => cancelButtonEnabled;
            set
            {
                if (cancelButtonEnabled != value)
                {
                    cancelButtonEnabled = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Get cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Model for Certificate settings.
        /// </summary>
        public CertificateSettingsViewModel CertificateSettingsViewModel { get; private set; }

        /// <summary>
        /// Get Heart beat in ini.
        /// </summary>
        public IniParameterViewModel FixedHeartBeat { get; private set; }

        /// <summary>
        /// Model for http timeout.
        /// </summary>
        public HttpTimeoutViewModel HttpTimeoutViewModel { get; private set; }

        /// <summary>
        /// Value used to determine the values entered for the http heartbeat timeout.
        /// </summary>
        public bool IsFixedValid
        {
            get => isFixedValid;
            set
            {
                isFixedValid = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Value used to determine the values entered for the http heartbeat timeout.
        /// </summary>
        public bool IsLocalValid
        {
            get => isLocalValid;
            set
            {
                isLocalValid = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the value whether the data in the current view is valid or not.
        /// </summary>
        public bool IsValid
        {
            get => isValid;
            set
            {
                if (isValid != value)
                {
                    isValid = value;
                    NotifyPropertyChanged();
                }

                // Runs even when the value is unchanged, so every assignment refreshes the button
                // state.
                OnTrackedChanged(null);
            }
        }

        /// <summary>
        /// Get Heart beat in ini.
        /// </summary>
        public IniParameterViewModel LocalHeartBeat { get; private set; }

        /// <summary>
        /// Holds the value if save is enabled or not.
        /// </summary>
        public bool SaveButtonEnabled
        {
            get => saveButtonEnabled;
            set
            {
                if (saveButtonEnabled != value)
                {
                    saveButtonEnabled = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Get save command.
        /// </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// Get or set http heart beat fixed.
        /// </summary>
        public string TextFenaFixedHeartBeat
        {
            get => FixedHeartBeat.GetValue(0);
            set
            {
                var head = FixedHeartBeat.GetItem(0);
                var validatorResult =
                    ValidateTimeoutValue(
                        value,
                        MinHeartBeatTimeout,
                        MinHeartBeatTimeout,
                        MaxHeartBeatTimeout,
                        true);
                head.IsValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
                // The validated value is stored even when invalid; Save stays disabled through
                // IsValid on the parameter.
                head.SetCurrentValue(validatorResult.OriginalValue, validatorResult.TrimmedValue);
                IsFixedValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
                // ValueChangesMade is never set back to false here, so after any change Cancel
                // stays enabled even if the value is typed back.
                if (head.IsModified)
                {
                    ValueChangesMade = true;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Get or set http heart beat local.
        /// </summary>
        public string TextFenaLocalHeartBeat
        {
            get => LocalHeartBeat.GetValue(0);
            set
            {
                var head = LocalHeartBeat.GetItem(0);
                var validatorResult = ValidateTimeoutValue(
                    value,
                    MinHeartBeatTimeout,
                    MinHeartBeatTimeout,
                    MaxHeartBeatTimeout,
                    true);
                head.IsValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
                head.SetCurrentValue(validatorResult.OriginalValue, validatorResult.TrimmedValue);
                IsLocalValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
                if (head.IsModified)
                {
                    ValueChangesMade = true;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Holds the flag whether any change has happened or not.
        /// </summary>
        public bool ValueChangesMade
        {
            get => valueChangesMade;
            set
            {
                if (valueChangesMade != value)
                {
                    valueChangesMade = value;
                    NotifyPropertyChanged();
                    // Button state depends on this flag, so it is recomputed whenever the flag
                    // changes.
                    OnTrackedChanged(null);
                }
            }
        }

        /// <summary>
        /// Dispose the resource.
        /// </summary>
        /// <param name="disposing">Flag to dispose the resource or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                eventAggregator?.GetEvent<TrackedChangedEvent>()?.Unsubscribe(OnTrackedChanged);
                eventAggregator = null;
            }
        }

        /// <summary>
        /// To Reset values of heartbeat timeout parameters.
        /// </summary>
        private void HeartBeatResetAll()
        {
            FixedHeartBeat.ResetAll();
            // Each reset is followed by its own notification so the bound text box shows the
            // restored value.
            NotifyPropertyChanged(nameof(TextFenaFixedHeartBeat));
            LocalHeartBeat.ResetAll();
            NotifyPropertyChanged(nameof(TextFenaLocalHeartBeat));

            //// Value validator.
            var validationResult = ValidateTimeoutValue(
                TextFenaFixedHeartBeat,
                MinHeartBeatTimeout,
                MinHeartBeatTimeout,
                MaxHeartBeatTimeout,
                false);
            IsFixedValid = validationResult.IsInRange && validationResult.IsCorrectFormat;

            validationResult = ValidateTimeoutValue(
                TextFenaLocalHeartBeat,
                MinHeartBeatTimeout,
                MinHeartBeatTimeout,
                MaxHeartBeatTimeout,
                false);
            IsLocalValid = validationResult.IsInRange && validationResult.IsCorrectFormat;
        }

        /// <summary>
        /// Action to perform on cancel.
        /// </summary>
        private void OnCancel()
        {
            HttpTimeoutViewModel.ResetAll();
            CertificateSettingsViewModel.ResetAll();
            HeartBeatResetAll();
        }

        /// <summary>
        /// Action to perform on save.
        /// </summary>
        private void OnSave()
        {
            // The child models only update the INI contents; the single Save at the end writes the
            // main file.
            HttpTimeoutViewModel.SaveAll();
            CertificateSettingsViewModel.SaveAll();
            FixedHeartBeat.UpdateAll();
            LocalHeartBeat.UpdateAll();
            iniFileHandlerDacEth.Save();
        }

        /// <summary>
        /// This update happens when OD value is set on the fly.
        /// </summary>
        /// <param name="tracked">Instance of ChangeTracked.</param>
        private void OnTrackedChanged(ChangeTracked<string> tracked)
        {
            // Cancel is enabled on any pending change, but Save also needs every block valid and
            // the page-level IsValid set.
            var isChanged = HttpTimeoutViewModel.HttpTimeoutFixed.ChangesPending ||
                            HttpTimeoutViewModel.HttpTimeoutLocal.ChangesPending ||
                            ValueChangesMade || CertificateSettingsViewModel.ChangesPending ||
                            FixedHeartBeat.ChangesPending || LocalHeartBeat.ChangesPending;
            SaveButtonEnabled = HttpTimeoutViewModel.HttpTimeoutFixed.IsValid &&
                                HttpTimeoutViewModel.HttpTimeoutLocal.IsValid && isChanged && IsValid &&
                                FixedHeartBeat.IsValid && LocalHeartBeat.IsValid;
            CancelButtonEnabled = isChanged;
        }

        /// <summary>
        /// To validate heartbeat timeout block values.
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        /// <param name="defaultValue">Value used when given value is empty.</param>
        /// <param name="minValue">Minimum value supported.</param>
        /// <param name="maxValue">Maximum value supported.</param>
        /// <param name="isValidationMessage">Show validation message when given value is wrong.</param>
        /// <returns>Value validator result.</returns>
        private ValueValidatorResult ValidateTimeoutValue(
            string value,
            int defaultValue,
            int minValue,
            int maxValue,
            bool isValidationMessage)
        {
            var validator = new IntegerValueValidator(defaultValue, minValue, maxValue);
            var validatorResult = validator.Validate(value);
            if (isValidationMessage)
            {
                validatorMessage.ValidationMessage(validatorResult, minValue, maxValue, false);
            }

            return validatorResult;
        }
    }
}
