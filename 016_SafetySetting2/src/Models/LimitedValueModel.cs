namespace SafetySetting2.Models
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Core.Lib.Extensions;
    using Core.Lib.Interface;


    internal partial class LimitedValueModel<TValue> : BaseParameterModel, IDataErrorInfo
        where TValue : IComparable
    {
        /// <summary>
        ///     The maximum value.
        /// </summary>
        private readonly TValue _initialMaxValue;

        /// <summary>
        ///     The minimum value.
        /// </summary>
        private readonly TValue _initialMinValue;

        /// <summary>
        ///     The initial value.
        /// </summary>
        private readonly TValue _initialValue;

        /// <summary>
        ///     Holds local instance of the <see cref="ILocalizationProvider" />.
        /// </summary>
        private ILocalizationProvider _localizationProvider;

        /// <summary>
        ///     The _decimals.
        /// </summary>
        private uint _decimals;

        /// <summary>
        ///     The default value.
        /// </summary>
        private TValue _defaultValue;

        /// <summary>
        ///     The maximum value.
        /// </summary>
        private TValue _maxValue;

        /// <summary>
        ///     The minimum value.
        /// </summary>
        private TValue _minValue;

        /// <summary>
        ///     The ui validation enabled.
        /// </summary>
        private bool _uIValidationEnabled = true;

        /// <summary>
        ///     The unit.
        /// </summary>
        private string _unit;

        /// <summary>
        ///     The value.
        /// </summary>
        private TValue _value;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LimitedValueModel{TValue}" /> class.
        /// </summary>
        /// <param name="localizationProvider">
        /// </param>
        /// <param name="initialValue">
        ///     The initial value.
        /// </param>
        /// <param name="initialMinValue">
        ///     The initial min value.
        /// </param>
        /// <param name="initialMaxValue">
        ///     The initial max value.
        /// </param>
        public LimitedValueModel(
            ILocalizationProvider localizationProvider,
            TValue initialValue,
            TValue initialMinValue,
            TValue initialMaxValue)
            : this(localizationProvider, initialValue, initialMinValue, initialMaxValue, false)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LimitedValueModel{TValue}" /> class.
        /// </summary>
        /// <param name="localizationProvider">
        /// </param>
        /// <param name="initialValue">
        ///     The initial value.
        /// </param>
        /// <param name="initialMinValue">
        ///     The initial min value.
        /// </param>
        /// <param name="initialMaxValue">
        ///     The initial max value.
        /// </param>
        /// <param name="readOnly">
        ///     The read only.
        /// </param>
        public LimitedValueModel(
            ILocalizationProvider localizationProvider,
            TValue initialValue,
            TValue initialMinValue,
            TValue initialMaxValue,
            bool readOnly)
            : base(readOnly)
        {
            // The initial values are kept in readonly fields so that Load with a null record, or a
            // record with missing limits, can fall back to them later.
            _localizationProvider = localizationProvider;
            _initialValue = initialValue;
            _initialMinValue = initialMinValue;
            _initialMaxValue = initialMaxValue;

            // Value and DefaultValue both start as the initial value, so a new model reports
            // IsChanged as false.
            Value = _initialValue;
            DefaultValue = _initialValue;
            MinValue = _initialMinValue;
            MaxValue = _initialMaxValue;
            Unit = string.Empty;
        }

        /// <summary>
        ///     Gets the decimals.
        /// </summary>
        public uint Decimals
        {
            get
            {
                return _decimals;
            }

            private set
            {
                if (_decimals != value)
                {
                    _decimals = value;
                    this.OnPropertyChanged("Decimals");
                }
            }
        }

        /// <summary>
        ///     Gets or sets the default value of the parameter as read from the original input file.
        /// </summary>
        public TValue DefaultValue
        {
            get
            {
                return _defaultValue;
            }

            set
            {
                if (Equals(_defaultValue, value))
                {
                    return;
                }

                _defaultValue = value;
                // IsChanged is derived from Value and DefaultValue, so it is raised whenever
                // either of them changes.
                this.OnPropertyChanged("IsChanged");
                this.OnPropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get
            {
                // Returning null reports no object-level error; per-property errors come only
                // through the indexer.
                return null;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the model has been changed.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                // A read-only parameter never reports a change, even when Value differs from
                // DefaultValue.
                if (IsReadOnly)
                {
                    return false;
                }

                return !Equals(Value, DefaultValue);
            }
        }

        /// <summary>
        ///     Gets or sets the maximum value.
        /// </summary>
        public TValue MaxValue
        {
            get
            {
                return _maxValue;
            }

            set
            {
                if (Equals(_maxValue, value))
                {
                    return;
                }

                _maxValue = value;
                this.OnPropertyChanged("MaxValue");
            }
        }

        /// <summary>
        ///     Gets or sets the minimum value.
        /// </summary>
        public TValue MinValue
        {
            get
            {
                return _minValue;
            }

            set
            {
                if (Equals(_minValue, value))
                {
                    return;
                }

                _minValue = value;
                this.OnPropertyChanged("MinValue");
            }
        }

        /// <summary>
        ///     Enabled UI validation
        /// </summary>
        public bool UIValidationEnabled
        {
            get
            {
                return _uIValidationEnabled;
            }

            set
            {
                if (_uIValidationEnabled != value)
                {
                    _uIValidationEnabled = value;
                    this.OnPropertyChanged("UIValidationEnabled");
                }
            }
        }

        /// <summary>
        ///     Gets or sets the unit.
        /// </summary>
        public string Unit
        {
            get
            {
                return _unit;
            }

            set
            {
                if (!string.Equals(_unit, value, StringComparison.Ordinal))
                {
                    _unit = value;
                    this.OnPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        public TValue Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (Equals(_value, value))
                {
                    return;
                }

                _value = value;
                this.OnPropertyChanged("IsChanged");
                this.OnPropertyChanged("Value");
            }
        }


        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="propertyName">
        /// </param>
        /// <returns>
        /// The error message for the property. The default is an empty string ("").
        /// </returns>
        public string this[string propertyName]
        {
            get
            {
                // Only Value is validated; every other property name returns an empty string,
                // which means no error.
                if (propertyName == "Value")
                {
                    return this.Validate();
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///     Release all the resources.
        /// </summary>
        public override void Dispose()
        {
            _localizationProvider = null;
            base.Dispose();
        }

        /// <summary>
        ///     Loads the specified parameter.
        /// </summary>
        /// <param name="inputParameter">
        ///     The input parameter.
        /// </param>
        /// <param name="groupName">
        ///     The group name.
        /// </param>
        public override void Load(SafetyParameter inputParameter, string groupName)
        {
            // The base load runs first. The limits, decimals, default and value below are then
            // applied over it.
            base.Load(inputParameter, groupName);

            if (inputParameter != null)
            {
                if (!string.IsNullOrEmpty(inputParameter.Min))
                {
                    // Limits are converted from the record's double form; the initial limit is the
                    // fallback passed to the conversion.
                    this.MinValue = TypeExtensions.ChangeValueType<TValue>(inputParameter.MinAsDouble, this._initialMinValue);
                }
                else
                {
                    this.MinValue = this._initialMinValue;
                }

                if (!string.IsNullOrEmpty(inputParameter.Max))
                {
                    this.MaxValue = TypeExtensions.ChangeValueType<TValue>(inputParameter.MaxAsDouble, this._initialMaxValue);
                }
                else
                {
                    this.MaxValue = this._initialMaxValue;
                }

                // A missing or unparsable Decimals field, for example "" or "-1", resets Decimals
                // to 0 instead of keeping the previous count.
                if (uint.TryParse(inputParameter.Decimals, out uint decimals))
                {
                    this.Decimals = decimals;
                }
                else
                {
                    this.Decimals = 0;
                }

                TValue parsedDefault = default(TValue);
                // Parsing tries the application culture first and then the invariant culture. With
                // a comma-decimal culture, for example, "1,5" parses in the first attempt and
                // "1.5" in the second.
                if (TypeExtensions.TryParse(inputParameter.Default, NumberStyles.Float, CultureInfo.GetCultureInfo(CultureStrings.CultureInfo), out parsedDefault)
                    || TypeExtensions.TryParse(inputParameter.Default, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedDefault))
                {
                    this.DefaultValue = parsedDefault;
                }
                else
                {
                    // When no default can be parsed, the current Value becomes the default. That
                    // Value is the one from before this load, because Value is only assigned
                    // below.
                    this.DefaultValue = this.Value;
                }

                // The default must be settled before this point, because an empty Value field
                // takes the default.
                if (!string.IsNullOrEmpty(inputParameter.Value))
                {
                    this.Value = TypeExtensions.ChangeValueType<TValue>(inputParameter.ValueAsDouble, this._initialValue);
                }
                else
                {
                    this.Value = this.DefaultValue;
                }

                this.Unit = inputParameter.Unit;
                this.IsVisible = !inputParameter.IsHidden;
                // This only moves the model into read-only; a record that is editable never clears
                // an existing read-only state.
                if (!this.IsReadOnly && (inputParameter.IsReadOnly || inputParameter.IsDisabled))
                {
                    this.IsReadOnly = true;
                }

                this.Filled = true;
            }
            else
            {
                // A null record resets everything to the initial values and leaves the model
                // hidden, read-only and not filled.
                this.Value = this._initialValue;
                this.DefaultValue = this._initialValue;
                this.MinValue = this._initialMinValue;
                this.MaxValue = this._initialMaxValue;
                this.Unit = string.Empty;
                this.Decimals = 0;
                this.Filled = false;
                this.IsVisible = false;
                this.IsReadOnly = true;
            }
        }

        /// <summary>
        ///     Resets the value to the default value.
        /// </summary>
        public override void Reset()
        {
            // Read-only parameters keep their loaded value on reset.
            if (IsReadOnly)
            {
                return;
            }

            this.Value = this.DefaultValue;
        }

        /// <summary>
        /// The save.
        /// </summary>
        /// <param name="outputParameter">
        /// The output parameter.
        /// </param>
        public override void Save(SafetyParameter outputParameter)
        {

            // Read-only parameters are never written back, so the output record keeps whatever it
            // already held.
            if (this.IsReadOnly)
            {
                return;
            }

            if (outputParameter == null)
            {
                return;
            }

            // With UI validation on, the value is written without checking it here, because
            // validation is assumed to run through the indexer. The value is formatted in the
            // application culture, the same culture Load tries first.
            if (this.UIValidationEnabled)
            {
                outputParameter.Value = Convert.ToString(this.Value, CultureInfo.GetCultureInfo(CultureStrings.CultureInfo));
                return;
            }

            // With UI validation off, an invalid value is not written at all, and the output keeps
            // its previous value with no error reported.
            if (string.IsNullOrEmpty(this.ValidateValue()))
            {
                outputParameter.Value = Convert.ToString(this.Value, CultureInfo.GetCultureInfo(CultureStrings.CultureInfo));
                return;
            }
        }

        /// <summary>
        ///     Validates the value.
        /// </summary>
        /// <returns>
        ///     <see cref="string" />. Error message in case of invalid value. Otherwise <see cref="string.Empty" />.
        /// </returns>
        public string Validate()
        {
            // Disabling UI validation hides all errors from the binding; ValidateValue still runs
            // when saving.
            if (!this.UIValidationEnabled)
            {
                return string.Empty;
            }

            return this.ValidateValue();
        }

        /// <summary>
        /// The get maximum value helper.
        /// </summary>
        /// <returns>
        /// The <see cref="TValue"/>.
        /// </returns>
        private static TValue GetMaxValueHelper()
        {
            var defaultValue = TypeExtensions.GetMaxValue<TValue>();
            // For double, float, int, short and ushort the type's own maximum is used. Every other
            // type is capped at int.MaxValue, converted to TValue, with the type maximum as the
            // conversion fallback.
            if (typeof(TValue) == typeof(double) || typeof(TValue) == typeof(float)
                || typeof(TValue) == typeof(int) || typeof(TValue) == typeof(short) || typeof(TValue) == typeof(ushort))
            {
                return defaultValue;
            }

            return TypeExtensions.ChangeValueType<TValue>(int.MaxValue, defaultValue);
        }
    }
}
