using System;
using System.Runtime.CompilerServices;
using Core.Lib.IniParsing;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;

namespace EthernetScannerTool
{
    /// <summary>
    /// Class to manage http timeout values in clientconfigviewmodel,
    /// </summary>
    public class HttpTimeoutViewModel : BaseViewModel
    {
        /// <summary>
        /// Sub-timeouts are entered in milliseconds while the master session timeout is in seconds,
        /// so appending three zeros turns the master value into its millisecond bound, e.g. "30"
        /// becomes "30000".
        /// </summary>
        private const string stringToAppendToGetMsFromSeconds = "000";
        private readonly IValueComparer integerValueComparer = new ValueComparer<int>();
        private IValueValidatorMessage validatorMessage;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="iniFileHandler">File handler class.</param>
        /// <param name="eventAggregator">Event aggregator class.</param>
        /// <param name="validatorMessage">Validation class.</param>
        public HttpTimeoutViewModel(
            IIniFileHandler iniFileHandler,
            IEventAggregator eventAggregator,
            IValueValidatorMessage validatorMessage)
        {
            // Both blocks read the same key from different sections and expect five
            // comma-separated values, indexed by HttpTimeoutValuePosition; short lines are padded
            // with empty entries.
            HttpTimeoutFixed = new IniParameterViewModel(
                iniFileHandler,
                eventAggregator,
                Constants.str_FixedURL,
                "FENA_ACS_Stack_Timeouts",
                5);

            HttpTimeoutLocal = new IniParameterViewModel(
                iniFileHandler,
                eventAggregator,
                Constants.str_LocalSegment,
                "FENA_ACS_Stack_Timeouts",
                5);

            // The validator message must be assigned before Validate, because Validate reaches
            // ValidateTimeoutValue, which uses it when messages are requested.
            this.validatorMessage = validatorMessage;
            // Sets the validity flags from the values read from file, so Save stays disabled until
            // every field is in range.
            Validate();
        }

        /// <summary>
        /// Get or set value of Http timeout connection local value and validate.
        /// </summary>
        public string ConnectTimeoutFixed
        {
            // Returns null when the position is past the end of the parameter's values.
            get => HttpTimeoutFixed.GetValue((int)HttpTimeoutValuePosition.Connect);
            set
            {
                // The result is stored even when invalid, so the user's text is kept on screen and
                // the item is only marked invalid.
                var validatorResult = ValidateCommonFixedTimeoutValue(value);
                SetCommonValueInFixed(HttpTimeoutValuePosition.Connect, validatorResult);
                IsConnectTimeoutFixedValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get or set value of Http timeout connection fixed value and validate.
        /// </summary>
        public string ConnectTimeoutLocal
        {
            get => HttpTimeoutLocal.GetValue((int)HttpTimeoutValuePosition.Connect);
            set
            {
                var validatorResult = ValidateCommonLocalTimeoutValue(value);
                SetCommonValueInLocal(HttpTimeoutValuePosition.Connect, validatorResult);
                IsConnectTimeoutLocalValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get Http timeout fixed values.
        /// </summary>
        public IniParameterViewModel HttpTimeoutFixed { get; private set; }

        /// <summary>
        /// Get HTTP timeout local values.
        /// </summary>
        public IniParameterViewModel HttpTimeoutLocal { get; private set; }

        /// <summary>
        /// Get or set value of Http timeout initial request fixed.
        /// </summary>
        public string InitialRequestTimeoutFixed
        {
            get => HttpTimeoutFixed.GetValue((int)HttpTimeoutValuePosition.InitialRequest);
            set
            {
                var validatorResult = ValidateCommonFixedTimeoutValue(value);
                SetCommonValueInFixed(HttpTimeoutValuePosition.InitialRequest, validatorResult);
                IsInitialRequestTimeoutFixedValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get or set value of Http timeout initial request local value and validate.
        /// </summary>
        public string InitialRequestTimeoutLocal
        {
            get => HttpTimeoutLocal.GetValue((int)HttpTimeoutValuePosition.InitialRequest);
            set
            {
                var validatorResult = ValidateCommonLocalTimeoutValue(value);
                SetCommonValueInLocal(HttpTimeoutValuePosition.InitialRequest, validatorResult);
                IsInitialRequestTimeoutLocalValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get value of connect timeout fixed to calculate total timeouts.
        /// </summary>
        public bool IsConnectTimeoutFixedValid
        {
            get => IsValid(HttpTimeoutFixed, HttpTimeoutValuePosition.Connect);
            set => SetValueValid(HttpTimeoutFixed, HttpTimeoutValuePosition.Connect, value);
        }

        /// <summary>
        /// Get value of connect timeout fixed to calculate total timeouts.
        /// </summary>
        public bool IsConnectTimeoutLocalValid
        {
            get => IsValid(HttpTimeoutLocal, HttpTimeoutValuePosition.Connect);
            set => SetValueValid(HttpTimeoutLocal, HttpTimeoutValuePosition.Connect, value);
        }

        /// <summary>
        /// Get value of Http initial request of ACS fixed to calculate total timeouts.
        /// </summary>
        public bool IsInitialRequestTimeoutFixedValid
        {
            get => IsValid(HttpTimeoutFixed, HttpTimeoutValuePosition.InitialRequest);
            set => SetValueValid(HttpTimeoutFixed, HttpTimeoutValuePosition.InitialRequest, value);
        }

        /// <summary>
        /// Get value of initial request timeout local to calculate total timeouts.
        /// </summary>
        public bool IsInitialRequestTimeoutLocalValid
        {
            get => IsValid(HttpTimeoutLocal, HttpTimeoutValuePosition.InitialRequest);
            set => SetValueValid(HttpTimeoutLocal, HttpTimeoutValuePosition.InitialRequest, value);
        }

        /// <summary>
        /// To check if given value is valid or not.
        /// </summary>
        public bool IsKeepAliveFixedValid
        {
            get => IsValid(HttpTimeoutFixed, HttpTimeoutValuePosition.KeepAlive);
            set => SetValueValid(HttpTimeoutFixed, HttpTimeoutValuePosition.KeepAlive, value);
        }

        /// <summary>
        /// To check if given value is valid or not.
        /// </summary>
        public bool IsKeepAliveLocalValid
        {
            get => IsValid(HttpTimeoutLocal, HttpTimeoutValuePosition.KeepAlive);
            set => SetValueValid(HttpTimeoutLocal, HttpTimeoutValuePosition.KeepAlive, value);
        }

        /// <summary>
        /// Get value of master session timeout fixed to calculate total timeouts.
        /// </summary>
        public bool IsMasterSessionTimeoutFixedValid
        {
            get => IsValid(HttpTimeoutFixed, HttpTimeoutValuePosition.MasterSession);
            set => SetValueValid(HttpTimeoutFixed, HttpTimeoutValuePosition.MasterSession, value);
        }

        /// <summary>
        /// Get value of master session timeout local to calculate total timeouts.
        /// </summary>
        public bool IsMasterSessionTimeoutLocalValid
        {
            get => IsValid(HttpTimeoutLocal, HttpTimeoutValuePosition.MasterSession);
            set => SetValueValid(HttpTimeoutLocal, HttpTimeoutValuePosition.MasterSession, value);
        }

        /// <summary>
        /// To check if given value is valid or not.
        /// </summary>
        public bool IsResolveTimeoutFixedValid
        {
            get => IsValid(HttpTimeoutFixed, HttpTimeoutValuePosition.Resolve);
            set => SetValueValid(HttpTimeoutFixed, HttpTimeoutValuePosition.Resolve, value);
        }

        /// <summary>
        /// To check if given value is valid or not.
        /// </summary>
        public bool IsResolveTimeoutLocalValid
        {
            get => IsValid(HttpTimeoutLocal, HttpTimeoutValuePosition.Resolve);
            set => SetValueValid(HttpTimeoutLocal, HttpTimeoutValuePosition.Resolve, value);
        }

        /// <summary>
        /// Get or set value of Http timeout keep alive fixed plus validation.
        /// </summary>
        public string KeepAliveFixed
        {
            get => HttpTimeoutFixed.GetValue((int)HttpTimeoutValuePosition.KeepAlive);
            set
            {
                var validatorResult = ValidateCommonFixedTimeoutValue(value);
                SetCommonValueInFixed(HttpTimeoutValuePosition.KeepAlive, validatorResult);
                IsKeepAliveFixedValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get or set value of Http timeout keep alive local plus validation.
        /// </summary>
        public string KeepAliveLocal
        {
            get => HttpTimeoutLocal.GetValue((int)HttpTimeoutValuePosition.KeepAlive);
            set
            {
                var validatorResult = ValidateCommonLocalTimeoutValue(value);
                SetCommonValueInLocal(HttpTimeoutValuePosition.KeepAlive, validatorResult);
                IsKeepAliveLocalValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get or set value of Http timeout master session timeout fixed and calculate.
        /// </summary>
        public string MasterSessionTimeoutFixed
        {
            get => HttpTimeoutFixed.GetValue((int)HttpTimeoutValuePosition.MasterSession);
            set
            {
                // The master session timeout is in seconds, from 1 to 1800, which matches the
                // 1800000 ms ceiling of the sub-timeouts.
                var validatorResult = ValidateTimeoutValue(value, 1, 1, 1800, true);
                SetValue(HttpTimeoutFixed, HttpTimeoutValuePosition.MasterSession, validatorResult);
                // Changing the master bound can make sub-timeouts valid or invalid, so the whole
                // fixed block is validated again, not just this field.
                ValidateFixed();
            }
        }

        /// <summary>
        /// Get or set value of Http timeout master session timeout local and calculate.
        /// </summary>
        public string MasterSessionTimeoutLocal
        {
            get => HttpTimeoutLocal.GetValue((int)HttpTimeoutValuePosition.MasterSession);
            set
            {
                var validatorResult = ValidateTimeoutValue(value, 1, 1, 1800, true);
                SetValue(HttpTimeoutLocal, HttpTimeoutValuePosition.MasterSession, validatorResult);
                // Changing the master bound can make sub-timeouts valid or invalid, so the whole
                // local block is validated again.
                ValidateLocal();
            }
        }

        /// <summary>
        /// Get or set value of Http timeout resolve fixed and validation.
        /// </summary>
        public string ResolveTimeoutFixed
        {
            get => HttpTimeoutFixed.GetValue((int)HttpTimeoutValuePosition.Resolve);
            set
            {
                var validatorResult = ValidateCommonFixedTimeoutValue(value);
                SetCommonValueInFixed(HttpTimeoutValuePosition.Resolve, validatorResult);
                IsResolveTimeoutFixedValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// Get or set value of Http timeout resolve Local and validation.
        /// </summary>
        public string ResolveTimeoutLocal
        {
            get => HttpTimeoutLocal.GetValue((int)HttpTimeoutValuePosition.Resolve);
            set
            {
                var validatorResult = ValidateCommonLocalTimeoutValue(value);
                SetCommonValueInLocal(HttpTimeoutValuePosition.Resolve, validatorResult);
                IsResolveTimeoutLocalValid = validatorResult.IsInRange && validatorResult.IsCorrectFormat;
            }
        }

        /// <summary>
        /// To Reset value of Http timeout parameter fields.
        /// </summary>
        public void ResetAll()
        {
            // Resetting the items does not raise change notifications for these wrapper
            // properties, so each one is raised by hand and validity is then recomputed.
            HttpTimeoutFixed.ResetAll();
            HttpTimeoutLocal.ResetAll();
            NotifyPropertyChanged(nameof(KeepAliveFixed));
            NotifyPropertyChanged(nameof(KeepAliveLocal));
            NotifyPropertyChanged(nameof(ConnectTimeoutFixed));
            NotifyPropertyChanged(nameof(ConnectTimeoutLocal));
            NotifyPropertyChanged(nameof(ResolveTimeoutFixed));
            NotifyPropertyChanged(nameof(ResolveTimeoutLocal));
            NotifyPropertyChanged(nameof(InitialRequestTimeoutFixed));
            NotifyPropertyChanged(nameof(InitialRequestTimeoutLocal));
            NotifyPropertyChanged(nameof(MasterSessionTimeoutFixed));
            NotifyPropertyChanged(nameof(MasterSessionTimeoutLocal));
            Validate();
        }

        /// <summary>
        /// To Save value of Http timeout parameter fields.
        /// </summary>
        public void SaveAll()
        {
            // Only updates the INI contents in memory; the file is written by the owner's call to
            // Save on the handler.
            HttpTimeoutFixed.UpdateAll();
            HttpTimeoutLocal.UpdateAll();
        }

        /// <summary>
        /// Destroy resources.
        /// </summary>
        /// <param name="disposing">To determine.</param>
        protected override void Dispose(bool disposing)
        {
            // Nulls the child models after disposing them, so IsValid and SetValue see null and
            // return false or do nothing afterwards.
            if (disposing)
            {
                if (HttpTimeoutFixed != null)
                {
                    HttpTimeoutFixed.Dispose();
                    HttpTimeoutFixed = null;
                }

                if (HttpTimeoutLocal != null)
                {
                    HttpTimeoutLocal.Dispose();
                    HttpTimeoutLocal = null;
                }
            }
        }

        /// <summary>
        /// Get data value is valid or not.
        /// </summary>
        /// <param name="model">Instance of IniParameterViewModel.</param>
        /// <param name="index">Http timeout value position.</param>
        /// <returns>Value of http timeout is valid or not.</returns>
        private static bool IsValid(IniParameterViewModel model, HttpTimeoutValuePosition index)
        {
            var data = model.GetItem((int)index);
            // A missing position counts as invalid.
            return data?.IsValid ?? false;
        }

        /// <summary>
        /// To set validation result to HTTP timeout fixed.
        /// </summary>
        /// <param name="index">Http timeout value position.</param>
        /// <param name="value">Value to be set.</param>
        /// <param name="propertyName">Notifies with name of value being set.</param>
        private void SetCommonValueInFixed(
            HttpTimeoutValuePosition index,
            ValueValidatorResult value,
            [CallerMemberName] string propertyName = null)
        {
            SetValue(HttpTimeoutFixed, index, value, propertyName);
        }

        /// <summary>
        /// To set validation result to HTTP timeout local.
        /// </summary>
        /// <param name="index">Http timeout value position.</param>
        /// <param name="value">Value to be set.</param>
        /// <param name="propertyName">Notifies with name of value being set.</param>
        private void SetCommonValueInLocal(
            HttpTimeoutValuePosition index,
            ValueValidatorResult value,
            [CallerMemberName] string propertyName = null)
        {
            SetValue(HttpTimeoutLocal, index, value, propertyName);
        }

        /// <summary>
        /// To set validation result to HTTP timeout local and fixed.
        /// </summary>
        /// <param name="model">Instance of IniParameterViewModel.</param>
        /// <param name="index">Http timeout value position.</param>
        /// <param name="value">Value to be set.</param>
        /// <param name="propertyName">Notifies with name of value being set.</param>
        private void SetValue(
            IniParameterViewModel model,
            HttpTimeoutValuePosition index,
            ValueValidatorResult value,
            [CallerMemberName] string propertyName = null)
        {
            var head = model?.GetItem((int)index);
            if (head == null)
            {
                return;
            }

            // Validity and value are written together, so IsValid on the parameter always matches
            // the last value entered.
            head.IsValid = value.IsInRange && value.IsCorrectFormat;
            head.SetCurrentValue(value.OriginalValue, value.TrimmedValue);
            // The caller's name comes from CallerMemberName, so the property that was set is the
            // one that raises the change notification.
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// To set http timeout validity.
        /// </summary>
        /// <param name="model">IniParameterViewModel instance.</param>
        /// <param name="index">Position of the value.</param>
        /// <param name="isValid">True if value is valid else False.</param>
        /// <param name="propertyName">Name of the calling property.</param>
        private void SetValueValid(
            IniParameterViewModel model,
            HttpTimeoutValuePosition index,
            bool isValid,
            [CallerMemberName] string propertyName = null)
        {
            var head = model?.GetItem((int)index);
            if (head == null)
            {
                return;
            }

            // Only the flag changes here; the stored value stays as it is.
            head.IsValid = isValid;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Validate Http timeout block values.
        /// </summary>
        private void Validate()
        {
            ValidateLocal();
            ValidateFixed();
        }

        /// <summary>
        /// Method to validate Http timeout fixed data.
        /// </summary>
        /// <param name="value">Value to validate.</param>
        /// <returns>Http timeout validation results.</returns>
        private ValueValidatorResult ValidateCommonFixedTimeoutValue(string value)
        {
            var maxValue = !string.IsNullOrWhiteSpace(MasterSessionTimeoutFixed)
                ? MasterSessionTimeoutFixed.Trim() + stringToAppendToGetMsFromSeconds
                : null;

            // Absolute range is 1 to 1800000 ms; the comparison with the master session bound
            // below can further lower the upper limit.
            var validatorResult = ValidateTimeoutValue(value, 1, 1, 1800000, false);
            // When the master session value is blank, maxValue is null and the result depends on
            // how the comparer treats a null bound.
            if (!integerValueComparer.IsLessOrEqual(value, maxValue))
            {
                validatorResult.IsInRange = false;
            }

            validatorMessage.ValidationMessage(validatorResult, 1, int.TryParse(maxValue, out var bound) && bound < 1800000 ? bound : 1800000, false);
            return validatorResult;
        }

        /// <summary>
        /// Method to validate Http timeout local data.
        /// </summary>
        /// <param name="value">Value to validate.</param>
        /// <returns>Http timeout validation results.</returns>
        private ValueValidatorResult ValidateCommonLocalTimeoutValue(string value)
        {
            var maxValue = !string.IsNullOrWhiteSpace(MasterSessionTimeoutLocal)
                ? MasterSessionTimeoutLocal.Trim() + stringToAppendToGetMsFromSeconds
                : null;

            var validatorResult = ValidateTimeoutValue(value, 1, 1, 1800000, false);
            if (!integerValueComparer.IsLessOrEqual(value, maxValue))
            {
                validatorResult.IsInRange = false;
            }

            validatorMessage.ValidationMessage(validatorResult, 1, int.TryParse(maxValue, out var bound) && bound < 1800000 ? bound : 1800000, false);
            return validatorResult;
        }

        /// <summary>
        /// Method to validate fixed block.
        /// </summary>
        private void ValidateFixed()
        {
            // No message here, because this runs on reset and on load as well as after edits, not
            // only on user input.
            var masterTimeoutValidatorResult = ValidateTimeoutValue(MasterSessionTimeoutFixed, 1, 1, 1800, false);
            IsMasterSessionTimeoutFixedValid =
                masterTimeoutValidatorResult.IsInRange && masterTimeoutValidatorResult.IsCorrectFormat;

            // Each sub-timeout still shows its own message through
            // ValidateCommonFixedTimeoutValue, which always shows one.
            var connectValidatorResult = ValidateCommonFixedTimeoutValue(ConnectTimeoutFixed);
            IsConnectTimeoutFixedValid =
                connectValidatorResult.IsInRange && connectValidatorResult.IsCorrectFormat;

            var initialRequestValidatorResult = ValidateCommonFixedTimeoutValue(InitialRequestTimeoutFixed);
            IsInitialRequestTimeoutFixedValid =
                initialRequestValidatorResult.IsInRange && initialRequestValidatorResult.IsCorrectFormat;

            var keepAliveValidatorResult = ValidateCommonFixedTimeoutValue(KeepAliveFixed);
            IsKeepAliveFixedValid =
                keepAliveValidatorResult.IsInRange && keepAliveValidatorResult.IsCorrectFormat;

            var resolveValidatorResult = ValidateCommonFixedTimeoutValue(ResolveTimeoutFixed);
            IsResolveTimeoutFixedValid =
                resolveValidatorResult.IsInRange && resolveValidatorResult.IsCorrectFormat;
        }

        /// <summary>
        /// Method to validate local block.
        /// </summary>
        private void ValidateLocal()
        {
            var masterTimeoutValidatorResult = ValidateTimeoutValue(MasterSessionTimeoutLocal, 1, 1, 1800, false);
            IsMasterSessionTimeoutLocalValid =
                masterTimeoutValidatorResult.IsInRange && masterTimeoutValidatorResult.IsCorrectFormat;

            var connectValidatorResult = ValidateCommonLocalTimeoutValue(ConnectTimeoutLocal);
            IsConnectTimeoutLocalValid =
                connectValidatorResult.IsInRange && connectValidatorResult.IsCorrectFormat;

            var initialRequestValidatorResult = ValidateCommonLocalTimeoutValue(InitialRequestTimeoutLocal);
            IsInitialRequestTimeoutLocalValid =
                initialRequestValidatorResult.IsInRange && initialRequestValidatorResult.IsCorrectFormat;

            var keepAliveValidatorResult = ValidateCommonLocalTimeoutValue(KeepAliveLocal);
            IsKeepAliveLocalValid =
                keepAliveValidatorResult.IsInRange && keepAliveValidatorResult.IsCorrectFormat;

            var resolveValidatorResult = ValidateCommonLocalTimeoutValue(ResolveTimeoutLocal);
            IsResolveTimeoutLocalValid =
                resolveValidatorResult.IsInRange && resolveValidatorResult.IsCorrectFormat;
        }

        /// <summary>
        /// To validate Http timeout block value.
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
            // A new validator per call, because the bounds differ between the master timeout and
            // the sub-timeouts.
            var validator = new IntegerValueValidator(defaultValue, minValue, maxValue);
            var validatorResult = validator.Validate(value);
            if (isValidationMessage)
            {
                // Messages depend on the result and the bounds, so the minimum and maximum given
                // here are the ones shown to the user.
                validatorMessage.ValidationMessage(validatorResult, minValue, maxValue, false);
            }

            return validatorResult;
        }
    }
}
