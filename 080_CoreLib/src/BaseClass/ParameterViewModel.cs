using Core.Lib.Converters;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Core.Lib.Localization;
using System.Diagnostics;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Base model class for Parameter
    /// </summary>
    public abstract class ParameterViewModel : INotifyPropertyChanged
    {
        public double? UniqueInstanceNumber;
        private bool isDummy;
        private bool isValueValid = true;
        private CustomDisplayFormatType customDisplayFormat;
        private bool isReadOnly = false;
        private bool isCopySrc = false;
        private object oldValue;
        private bool useCustomDisplayFormat;

        /// <summary>
        /// Property changed event 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected ParameterViewModel()
        {
        }

        protected ParameterViewModel(IDriveParameterSource parentParameterSource, IDriveParameter parameter)
        {
            Init(parentParameterSource, parameter);
        }

        protected ParameterViewModel(IDriveParameterSource parentParameterSource)
        {
            ParentParameterSource = parentParameterSource;
        }

        protected ParameterViewModel(IDriveParameter parameter)
        {
            Init(parameter);
        }

        /// <summary>Sets the parameter this model represents.</summary>
        protected void Init(IDriveParameter parameter)
        {
            Parameter = parameter;
        }

        /// <summary>Sets the parameter this model represents and the source it comes from.</summary>
        protected void Init(IDriveParameterSource parentParameterSource, IDriveParameter parameter)
        {
            ParentParameterSource = parentParameterSource;
            Parameter = parameter;
        }

        /// <summary>
        /// Set a value to binary format
        /// </summary>
        public virtual bool BitMask
        {
            get { return this.Parameter.BitMask; }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter's value changes at a predefined rate.
        /// </summary>
        public virtual bool ContChanging
        {
            get { return this.Parameter.ContChanging; }
        }

        /// <summary>
        /// Gets or sets a value determining if and how the value of the
        /// parameter should be displayed in a custom format
        /// </summary>
        public CustomDisplayFormatType CustomDisplayFormat
        {
            get
            {
                return customDisplayFormat;
            }

            // Changing the custom format raises every property whose text depends on it, so the
            // value and its limits update together.
            set
            {
                customDisplayFormat = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueAsObject");
                OnPropertyChanged("Max");
                OnPropertyChanged("Min");
                OnPropertyChanged("UseCustomDisplayFormat");
            }
        }

        /// <summary>
        /// Gets the default value of the parameter as a string
        /// </summary>
        public string Default
        {
            get
            {
                try
                {
                    // A default value that cannot be formatted shows as empty.
                    return this.ValueObjectToString(this.Parameter.DefaultValue);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        public virtual int Group
        {
            get { return this.Parameter.Group; }
        }

        public virtual int Index
        {
            get { return this.Parameter.Index; }
            // Setting Index is ignored, and the getter always reads it from the parameter.
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether the driveparameter is in the value defined by default
        /// </summary>
        public virtual bool IsAtDefault
        {
            get
            {
                var p = this.Parameter;
                // With no parameter the value counts as at default, so no changed marker is shown.
                return p == null || p.IsAtDefault;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter is the source of a copy operation
        /// </summary>
        public virtual bool IsCopySrc
        {
            get
            {
                return isCopySrc;
            }

            set
            {
                isCopySrc = value;
                OnPropertyChanged("IsCopySrc");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter is a dummy parameter created for view binding
        /// </summary>
        public bool IsDummy
        {
            get
            {
                return isDummy;
            }

            set
            {
                isDummy = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is locked for editing
        /// </summary>
        public virtual bool IsLocked
        {
            get
            {
                return this.Parameter.IsLocked;
            }
        }

        /// <summary>
        /// Determines if a user is allowed to change the value
        /// </summary>
        public virtual bool IsReadOnly
        {
            get
            {
                // Parameters that are locked are always Read Only
                if (this.Parameter.IsLocked)
                {
                    return true;
                }
                else
                {
                    return this.isReadOnly;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is read only when it has an active up/down/tri state source
        /// </summary>
        public bool IsReadOnlyWhenStartActive
        {
            get { return this.Parameter.IsReadOnlyWhenStartActive; }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is signal.
        /// </summary>
        public virtual bool IsSignal
        {
            get { return this.Parameter.IsSignal; }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is a valid source for UpDown or UpDn operations
        /// </summary>
        public virtual bool IsSource
        {
            get { return this.Parameter.IsSource; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is a valid value
        /// </summary>
        public bool IsValueValid
        {
            get { return isValueValid; }

            // No PropertyChanged is raised here, so views only refresh this on the next
            // DataItemChanged.
            set { isValueValid = value; }
        }

        /// <summary>
        /// Gets the maximum value of the parameter as string
        /// </summary>
        public string Max
        {
            get
            {
                return this.LimitToString(this.Parameter.Max, this.Parameter);
            }
        }

        /// <summary>
        /// Gets the minimum value of the parameter as string
        /// </summary>
        public string Min
        {
            get
            {
                return this.LimitToString(this.Parameter.Min, this.Parameter);
            }
        }

        /// <summary>
        /// Gets the name of the parameter
        /// </summary>
        public virtual string Name
        {
            get { return (string)this.Parameter.Name; }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter does compare in a context menu copy
        /// </summary>
        public virtual bool NoCompare
        {
            get { return this.Parameter.NoCompare; }
        }

        /// <summary>
        /// Gets or sets the parameter which this model represents
        /// </summary>
        public virtual IDriveParameter Parameter { get; set; }
        /// <summary>
        /// Returns Dictionary type containing all parameters which needs to be set together with SetValue and SetValueWithScale
        /// </summary>
        public virtual Dictionary<string, ParameterViewModel> ParameterMapSetValues
        {
            get
            {
                // Returns a new empty map on every read, so entries added by a caller are lost.
                // Subclasses override this to supply the linked parameters.
                return new Dictionary<string, ParameterViewModel>();
            }
        }

        /// <summary>
        /// Gets or sets the source for this parameter
        /// </summary>
        public IDriveParameterSource ParentParameterSource { get; set; }

        /// <summary>
        /// Gets Type of parameter
        /// </summary>
        public virtual DriveParameterType Type
        {
            get { return this.Parameter.Type; }
        }

        /// <summary>
        /// Gets the unit of the parameter
        /// </summary>
        public virtual string Unit
        {
            get { return (string)this.Parameter.Unit; }
        }

        /// <summary>
        /// When set, this parameter is not listed as not supported where another drive lacks it.
        /// </summary>
        public bool DontAddToNotSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the custom display format. If false the default display format is used
        /// </summary>
        public bool UseCustomDisplayFormat
        {
            get
            {
                return useCustomDisplayFormat;
            }

            set
            {
                useCustomDisplayFormat = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueAsObject");
                OnPropertyChanged("Max");
                OnPropertyChanged("Min");
                OnPropertyChanged("UseCustomDisplayFormat");
            }
        }

        /// <summary>
        /// Gets or sets the parameter value as string
        /// </summary>
        public virtual string Value
        {
            get
            {
                try
                {
                    return this.ValueObjectToString(this.Parameter.Value);
                }
                catch (Exception exception)
                {
                    Logger.Instance.Debug(string.Format("Error {0}", exception));
                    // If formatting fails, the raw value's own ToString is shown instead. If there
                    // is no parameter or no value, an empty string is shown.
                    return this.Parameter?.Value?.ToString() ?? string.Empty;
                }
            }

            set
            {
                // The order matters. The value is converted and written, then refreshed, and only
                // then is WriteResult checked. The error flag is cleared before the message is
                // shown, so one failed write is reported only once.
                this.Parameter.Value = this.ConvertToValue(value, this.Parameter);
                // No PropertyChanged is raised here, unlike in ValueAsObject. The UI relies on
                // Refresh leading back to ValueChanged or DataItemChanged.
                this.Parameter.Refresh();
                if (!this.Parameter.WriteResult)
                {
                    this.Parameter.ClearWriteError();
                    this.ShowWriteError(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parameter value as native .Net object
        /// </summary>
        public virtual object ValueAsObject
        {
            get { return this.Parameter.Value; }
            set
            {
                // The object is written as given, without the string conversion used by Value.
                this.Parameter.Value = value;
                if (!this.Parameter.WriteResult)
                {
                    this.Parameter.ClearWriteError();
                    this.ShowWriteError(this);
                }

                // Notifications are raised even after a failed write, so bound views re-read
                // whatever value the parameter now holds.
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueAsObject");
            }
        }

        /// <summary>
        /// Gets the discrete value list of the parameter
        /// </summary>
        public virtual List<ValueListItem> ValueList
        {
            get
            {
                if (this.Parameter != null && this.Parameter.ParameterList != null && this.Parameter.ParameterList.Values != null)
                {
                    return this.Parameter.ParameterList.Values;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates a new bit pointer for this parameter
        /// </summary>
        /// <returns>The new bit pointer</returns>
        public abstract BitPointer NewParameterPointer();

        /// <summary>
        /// Creates a new bit pointer for this parameter from a raw value
        /// </summary>
        /// <param name="value">Raw bit pointer value</param>
        /// <returns>The new bit pointer</returns>
        public abstract BitPointer NewParameterPointer(uint value);

        /// <summary>
        /// Cancel editing of the value
        /// </summary>
        public void CancelEdit()
        {
            // Here isReadOnly set to true means edit mode is active, not that the value is
            // read-only. When not editing there is nothing to cancel.
            if (!this.isReadOnly)
            {
                // Not in editing mode
                return;
            }

            // Edit mode is left before the restore write and before the notification.
            this.isReadOnly = false;
            // Restores the value that ToggleEditMode captured. This goes through the ValueAsObject
            // setter, so it is a real write to the drive and can itself report a write error.
            ValueAsObject = oldValue;
            this.OnPropertyChanged("IsReadOnly");
        }

        /// <summary>
        /// Convert a value from the type of the parameter to string for GUI
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="driveParameter">The PokeParameter</param>
        /// <returns>value as string</returns>
        public string ConvertToString(object value, IDriveParameter driveParameter)
        {
            // A custom format replaces the parameter's own type formatting only when it is both
            // switched on and set to something other than Default. Setting only one of the two has no
            // effect here.
            if (this.UseCustomDisplayFormat && this.CustomDisplayFormat != CustomDisplayFormatType.Default)
            {
                switch (this.CustomDisplayFormat)
                {
                    case CustomDisplayFormatType.Hexadecimal:
                        return ParameterValueDisplayConverter.FormatHexNumber(value, "0x", false, true);
                    case CustomDisplayFormatType.Binary:
                        return ParameterValueDisplayConverter.FormatBinaryNumber(value, ParameterValueDisplayConverter.FormatModeBinary, true);
                    case CustomDisplayFormatType.Integer:
                        // Avoid casting data overflow
                        long longValue;
                        try
                        {
                            // Rounds half away from zero before narrowing, so 2.5 shows as 3 and
                            // -2.5 as -3. Values beyond the long range, or input that cannot be
                            // converted, fall back to 0 instead of throwing.
                            longValue = Convert.ToInt64(Math.Round(Convert.ToDouble(value), 0, MidpointRounding.AwayFromZero));
                        }
                        catch (Exception)
                        {
                            longValue = 0;
                        }

                        unchecked
                        {
                            // Keeps only the low 32 bits and reads them as a signed int, so an
                            // unsigned 32-bit raw value shows as its signed equivalent. Example:
                            // 4294967295 becomes -1, and 4294967296 becomes 0.
                            int intValue = (int)(longValue & 0xFFFFFFFF);
                            return intValue.ToString();
                        }
                    case CustomDisplayFormatType.Float:
                        return ParameterValueDisplayConverter.ConvertNumericToString(value, driveParameter.DisplayDecimals, true);
                    default:
                        return string.Empty;
                }
            }

            var parameterType = driveParameter.Type;
            switch (parameterType)
            {
                case DriveParameterType.Decimal:
                    {
                        return ParameterValueDisplayConverter.ConvertNumericToString(value, driveParameter.DisplayDecimals, true);
                    }

                case DriveParameterType.Double:
                case DriveParameterType.StringASCII:
                case DriveParameterType.StringUTF8:
                case DriveParameterType.ShortStringUTF8:
                case DriveParameterType.StringID:
                case DriveParameterType.PasscodeMask:
                    {
                        return string.Empty;
                    }

                case DriveParameterType.Binary:
                    {
                        return ParameterValueDisplayConverter.FormatBinaryNumber(value, ParameterValueDisplayConverter.FormatModeBinary, true);
                    }

                case DriveParameterType.Hex:
                    {
                        return ParameterValueDisplayConverter.FormatHexNumber(value, "0x", false, true);
                    }

                case DriveParameterType.Time:
                    {
                        long seconds = Convert.ToInt64(value);
                        return this.FormatTime(seconds);
                    }

                case DriveParameterType.Date:
                    {
                        var days = Convert.ToDouble(value);
                        return this.FormatDate(days);
                    }

                case DriveParameterType.HourCounter:
                    {
                        uint minutes = Convert.ToUInt32(value);
                        return this.FormatHourCounter(minutes);
                    }

                case DriveParameterType.TextList:
                case DriveParameterType.DiscreteList:
                    try
                    {
                        // A value missing from the list shows as empty. Only
                        // IndexOutOfRangeException is caught, so any other exception from the
                        // indexer goes up to the caller.
                        return (string)driveParameter.ParameterList[value].Name;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        return string.Empty;
                    }

                case DriveParameterType.BitPointer:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatBitPointer(uintValue);
                    }

                case DriveParameterType.ParameterPointer:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatValuePointer(uintValue);
                    }

                case DriveParameterType.Version:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatVersion(uintValue);
                    }

                case DriveParameterType.Uint8Mask:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatUint8Mask(uintValue);
                    }

                case DriveParameterType.Hex8Mask:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatHex8Mask(uintValue);
                    }

                case DriveParameterType.ShortDate:
                    {
                        var encodedValue = Convert.ToUInt16(value);
                        return this.FormatShortDate(encodedValue);
                    }

                case DriveParameterType.ParameterIndex:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatParameterIndex(uintValue);
                    }

                case DriveParameterType.ParameterIndexAndDataType:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatParameterIndexAndDatatype(uintValue);
                    }

                case DriveParameterType.TimeOfDay:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatTimeOfDay(uintValue);
                    }

                case DriveParameterType.StringAscii5:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatAscii5(uintValue);
                    }

                case DriveParameterType.Duration:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.Duration(uintValue);
                    }

                default:
                    {
                        // Types 101 to 131 are IQ fixed point numbers with Q format 1 to 31
                        int qFormat = (int)parameterType - 100;
                        if (qFormat >= 1 && qFormat <= 31)
                        {
                            return this.FormatIQNumber(value, (uint)qFormat);
                        }

                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Convert a value from the type of the parameter to string for GUI
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="displayParameterType">The conversion type on which to base the converter</param>
        /// <param name="displayDecimals">The number of decimal displayed for the value</param>
        /// <returns>value as string</returns>
        public string ConvertToString(object value, DriveParameterType displayParameterType, int displayDecimals)
        {
            // This overload formats by an explicit type and decimal count, without the custom
            // format, IQ types, string types or list names. List types always show as empty here.
            switch (displayParameterType)
            {
                case DriveParameterType.Decimal:
                    return ParameterValueDisplayConverter.ConvertNumericToString(value, displayDecimals, true);
                case DriveParameterType.Binary:
                    return ParameterValueDisplayConverter.FormatBinaryNumber(value, ParameterValueDisplayConverter.FormatModeBinary, true);
                case DriveParameterType.Hex:
                    return ParameterValueDisplayConverter.FormatHexNumber(value, "0x", false, true);
                case DriveParameterType.Time:
                    {
                        long seconds = Convert.ToInt64(value);
                        return this.FormatTime(seconds);
                    }

                case DriveParameterType.Date:
                    {
                        var days = Convert.ToDouble(value);
                        return this.FormatDate(days);
                    }

                case DriveParameterType.HourCounter:
                    {
                        uint minutes = Convert.ToUInt32(value);
                        return this.FormatHourCounter(minutes);
                    }

                case DriveParameterType.TextList:
                case DriveParameterType.DiscreteList:
                    return string.Empty;

                case DriveParameterType.BitPointer:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatBitPointer(uintValue);
                    }

                case DriveParameterType.ParameterPointer:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatValuePointer(uintValue);
                    }

                case DriveParameterType.Version:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatVersion(uintValue);
                    }

                case DriveParameterType.Uint8Mask:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatUint8Mask(uintValue);
                    }

                case DriveParameterType.Hex8Mask:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatHex8Mask(uintValue);
                    }

                case DriveParameterType.ShortDate:
                    {
                        // This overload converts to Int16, unlike the other overload which uses
                        // UInt16, so encoded values above 32767 throw here.
                        var encodedValue = Convert.ToInt16(value);
                        return this.FormatShortDate(encodedValue);
                    }

                case DriveParameterType.ParameterIndex:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatParameterIndex(uintValue);
                    }

                case DriveParameterType.ParameterIndexAndDataType:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatParameterIndexAndDatatype(uintValue);
                    }

                case DriveParameterType.TimeOfDay:
                    {
                        uint uintValue = Convert.ToUInt32(value);
                        return this.FormatTimeOfDay(uintValue);
                    }

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Convert a value from string to the type of the parameter
        /// </summary>
        /// <param name="valueString">the value to convert</param>
        /// <param name="driveParameter">The PokeParameter</param>
        /// <returns>the converted value as an object of the type of parameter</returns>
        public virtual object ConvertToValue(string valueString, IDriveParameter driveParameter)
        {
            double dblValue = 0;
            try
            {
                valueString = valueString.Replace(" ", string.Empty);
                // The checks run in order and the first match wins. "0x" has to come before the
                // "b" check, and because "0b" and "!0b" already match the "b" prefix or fail
                // earlier, those two branches are never reached. Spaces are removed first, so "0x
                // 1F" parses as hex 1F.
                if (valueString.StartsWith("0x", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    // Hex number
                    dblValue = Convert.ToUInt32(valueString.Substring(2), 16);
                }
                else if (valueString.StartsWith("b", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    // Binary number
                    dblValue = Convert.ToUInt32(valueString.Substring(1), 2);
                }
                else if (valueString.Equals("0b", StringComparison.InvariantCultureIgnoreCase))
                {
                    BitPointer bp = this.NewParameterPointer();
                    bp.SetParameterBooleanValue(true);
                    dblValue = bp.Value;
                }
                else if (valueString.Equals("!0b", StringComparison.InvariantCultureIgnoreCase))
                {
                    BitPointer bp = this.NewParameterPointer();
                    bp.SetParameterBooleanValue(false);
                    dblValue = bp.Value;
                }
                else if (valueString.StartsWith("P", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    // Bit pointer
                    dblValue = this.ConvertToBitPointer(valueString).Value;
                }
                else
                {
                    // Anything not prefixed is parsed with the current UI culture, so "1,5" means
                    // 1.5 only under a culture that uses a comma as the decimal sign.
                    dblValue = double.Parse(valueString, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug("PVM.txtValue error: " + ex.Message);
                throw;
            }

            return dblValue;
        }

        /// <summary>
        /// Notifies that the data item has changed
        /// </summary>
        /// <param name="dataItem">the changed data item</param>
        public void DataItemChanged(IDataItem dataItem)
        {
            this.OnPropertyChanged("Value");
            this.OnPropertyChanged("ValueAsObject");
            this.OnPropertyChanged("Name");
            this.OnPropertyChanged("Max");
            this.OnPropertyChanged("Min");
            this.OnPropertyChanged("IsAtDefault");
            this.OnPropertyChanged("Unit");
            this.OnPropertyChanged("IsValueValid");
            this.OnPropertyChanged("ParameterList");
            this.OnPropertyChanged("IsReadOnly");
        }

        /// <summary>
        /// Get the name of a value based on the values given from Parameter.ValueNames
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>The name of the value or an empty string if no match</returns>
        public string GetValueName(uint value)
        {
            try
            {
                if (this.Parameter.ValueNames == null)
                {
                    return string.Empty;
                }
                else
                {
                    // The first name entry with a matching value wins if there are duplicates. If
                    // it has no name, the parameter's value list is tried as a second source.
                    var valueItem = this.Parameter.ValueNames.FirstOrDefault(p => p.Value == value);
                    string name = string.Empty;
                    if (valueItem != null)
                    {
                        name = (string)valueItem.Name;
                    }

                    if (string.IsNullOrEmpty(name) && this.Parameter.ParameterList != null)
                    {
                        try
                        {
                            name = (string)this.Parameter.ParameterList[value].Name;
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        return name;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Notify change of the value named property
        /// </summary>
        /// <param name="prop">Name of the value property</param>
        public void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Toogle edit mode
        /// </summary>
        public void ToggleEditMode()
        {
            // A locked parameter always leaves edit mode without a notification. Its IsReadOnly
            // stays true through the lock anyway.
            if (this.Parameter.IsLocked)
            {
                // Can not change this parameter
                this.isReadOnly = false;
            }
            else
            {
                this.isReadOnly = !isReadOnly;
                if (this.isReadOnly)
                {
                    // Editing mode start
                    this.oldValue = this.ValueAsObject;
                }

                this.OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Converts the instance to a readable output string
        /// </summary>
        /// <returns>The string name of the parameter in the form Name(Group.Index)</returns>
        public override string ToString()
        {
            if (this.Parameter == null)
            {
                return this.GetType().ToString();
            }

            try
            {
                // The format string skips argument 0 and produces Name(Group.Index), for example
                // "Speed(2.5)". If any of these getters throws, the type name is returned instead.
                return string.Format("{3}({1}.{2})", "Parameter", this.Group, this.Index, this.Name);
            }
            catch
            {
                return this.GetType().ToString();
            }
        }

        /// <summary>
        /// Notifies that the data item value has changed
        /// </summary>
        /// <param name="dataItem">the chanded data item</param>
        public void ValueChanged(IDataItem dataItem)
        {
            this.OnPropertyChanged("Value");
            this.OnPropertyChanged("ValueAsObject");
            this.OnPropertyChanged("IsAtDefault");
        }

        /// <summary>
        /// Convert string to bitpointer
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns>BitPointer</returns>
        /// <exception cref="FormatException">If string has incorrect number of points</exception>
        protected virtual BitPointer ConvertToBitPointer(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new FormatException("Invalid bit pointer format");
            }
            else
            {
                var splitString = value.Split('.');

                // Fewer than four parts throws FormatException. Extra parts after the fourth are
                // ignored.
                if (splitString.Length < 4)
                {
                    throw new FormatException("Invalid bit pointer format");
                }

                int groupIndex = Convert.ToInt32(splitString[1]);
                int parameterIndex = Convert.ToInt32(splitString[2]);
                int bitNumber = Convert.ToInt32(splitString[3]);
                BitPointer bp = this.NewParameterPointer();
                bp.SetBitPointerValue(groupIndex, parameterIndex, bitNumber);
                return bp;
            }
        }

        /// <summary>
        /// Display duration in minutes. Not implemented by default in this class, must be added when display as duration is needed.
        /// </summary>
        /// <param name="minutes">Duration in Minutes</param>
        /// <returns>Formatted duration</returns>
        protected virtual string Duration(uint minutes)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format uint value as Ascii5.
        /// Not implemented by the base class, must be added when it is required to display parameters as Ascii5.
        /// </summary>
        /// <param name="value">Uint value to implement</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatAscii5(uint value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format uint value as bitpointer
        /// Not implemented by base class, must implemented when it is required to display parameters as bitpointers.
        /// </summary>
        /// <param name="value">Uint value to implement</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatBitPointer(uint value)
        {
            return string.Empty;
        }
        /// <summary>
        /// Format the date number as a string
        /// </summary>
        /// <param name="days">Number of days since 1 January 1980</param>
        /// <returns>Formatted date time as a string</returns>
        protected virtual string FormatDate(double days)
        {
            var date = new DateTime(1980, 1, 1);

            // Subtract 1 day since the tool counts first day as 1 but DateTime counts 0
            if (days > 0)
            {
                date = date.AddDays(days - 1);
            }

            return string.Format("{0}", date);
        }

        /// <summary>
        /// Format uint value as hex8mask
        /// Not implemented by base class, must implemented when it is required to display parameters as hex8mask.
        /// </summary>
        /// <param name="value">Uint value to implement</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatHex8Mask(uint value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format the minute number as a string
        /// </summary>
        /// <param name="minutes">Duration in minutes</param>
        /// <returns>Formatted value as a string</returns>
        protected virtual string FormatHourCounter(uint minutes)
        {
            // The minute count is shown as decimal hours, so 90 minutes gives 1.5.
            double value = minutes / 60.0d;
            return string.Format("{0}", value);
        }

        /// <summary>
        /// Format value as parameter index as (Group.Index)
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>Formatted parameter index</returns>
        protected virtual string FormatParameterIndex(uint value)
        {
            // The value is read as two bytes: the high byte is the group and the low byte is the
            // index. Bits above 16 are ignored. Example: 0x0312 gives "3.18".
            uint group = (value & 0xFF00) >> 8;
            uint index = value & 0x00FF;
            return string.Format("{0}.{1}", group, index);
        }

        /// <summary>
        /// Format value as parameter index and datatype.
        /// Not implement by base class, must implemented when it is required to display parameters as parameter index and datatype.
        /// </summary>
        /// <param name="value">Value to implement</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatParameterIndexAndDatatype(uint value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format encoded date.
        /// Not implemented by base class, must implement when it is required to display value as short date.
        /// </summary>
        /// <param name="encodedValue">Encoded date, left 9 bits are year after 1980, middle 4 bits are month and right 7 bits are day</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatShortDate(int encodedValue)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format time value given as seconds
        /// </summary>
        /// <param name="seconds">seconds as 64bit integer</param>
        /// <returns>Formatted time</returns>
        protected virtual string FormatTime(long seconds)
        {
            // A count of seconds is turned into 100 ns ticks from year 1 and shown as a DateTime,
            // so 90 seconds shows as 00:01:30 on 1 January 0001. Negative or very large counts
            // make DateTime throw.
            long ticks = seconds * 10000000L;
            var dt = new DateTime(ticks);

            return string.Format("{0}", dt);
        }

        /// <summary>
        /// Format value as time of day.
        /// Not implemented by base class, must implement when it is required to display value as time of day.
        /// </summary>
        /// <param name="seconds">Time of day counted as seconds passed since midnight</param>
        /// <returns>Empty string or implemented output</returns>
        protected virtual string FormatTimeOfDay(uint seconds)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format a uint8 value as 4 seperate bytes
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>String representation of the uint8 mask</returns>
        protected virtual string FormatUint8Mask(uint value)
        {
            // Despite the name, this splits the low 16 bits into four 4-bit fields, from most to
            // least significant. Example: 0x1A2B gives "1-10-2-11".
            return string.Format("{0}-{1}-{2}-{3}", (value & 0xF000) >> 12, (value & 0x0F00) >> 8, (value & 0x00F0) >> 4, value & 0x000F);
        }

        /// <summary>
        /// Format value as parameter
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>Formatted parameter value</returns>
        protected virtual string FormatValuePointer(uint value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Format value as version number
        /// </summary>
        /// <param name="value">Value to format</param>
        /// <returns>Formatted version number</returns>
        protected virtual string FormatVersion(uint value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets all the available value objects as a string
        /// </summary>
        /// <param name="group">the group number of the parameter</param>
        /// <param name="index">the index number of the parameter</param>
        /// <returns>Bit names</returns>
        protected List<string> GetParameterBitNames(int group, int index)
        {
            if (this.ParentParameterSource != null)
            {
                return this.ParentParameterSource.GetParameterBitNames(group, index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the parameter as a string
        /// </summary>
        /// <param name="group">the group number of the parameter</param>
        /// <param name="index">the index number of the parameter </param>
        /// <returns>the namess</returns>
        protected string GetParameterName(int group, int index)
        {
            // If the parameter source is available, request for the parameter name
            if (this.ParentParameterSource != null)
            {
                return this.ParentParameterSource.GetParameterName(group, index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Used only to decide whether a value can be looked up by name. It accepts the built-in
        /// numeric primitives and decimal, and rejects boxed enums, bool, char and null.
        /// </summary>
        private static bool IsValid(object a)
        {
            if (a is decimal)
            {
                return true;
            }

            if (a is float)
            {
                return true;
            }

            if (a is int)
            {
                return true;
            }

            if (a is long)
            {
                return true;
            }

            if (a is uint)
            {
                return true;
            }

            if (a is byte)
            {
                return true;
            }

            if (a is ushort)
            {
                return true;
            }

            if (a is double)
            {
                return true;
            }

            if (a is short)
            {
                return true;
            }

            if (a is sbyte)
            {
                return true;
            }

            if (a is ulong)
            {
                return true;
            }

            return false;
        }

        private string LimitToString(object a, IDriveParameter driveParameter)
        {
            // Limits for pointer-like types always show as empty. A text list shows its limits as
            // plain numbers with no decimals, not as list names. All other types use the same
            // formatting as the value.
            var parameterType = driveParameter.Type;
            // A missing limit shows as an empty string rather than going through type formatting.
            if (a == null)
            {
                return string.Empty;
            }

            switch (parameterType)
            {
                case DriveParameterType.TextList:
                    {
                        return ParameterValueDisplayConverter.ConvertNumericToString(a, 0, true);
                    }

                case DriveParameterType.ParameterPointer:
                    {
                        return string.Empty;
                    }

                case DriveParameterType.BitPointer:
                    {
                        return string.Empty;
                    }

                case DriveParameterType.ParameterIndexAndDataType:
                    {
                        return string.Empty;
                    }

                default:
                    {
                        return this.ConvertToString(a, driveParameter);
                    }
            }
        }

        private string FormatIQNumber(object value, uint qFormat)
        {
            var iqNumber = new IQNumber(qFormat);
            uint rawValue;
            // An int is taken bit for bit as the raw word, so a negative int keeps its
            // two's-complement pattern. A double is taken as the real value, not as raw bits. Any
            // other type must convert to uint, and a negative or too-large value throws out to the
            // caller.
            if (value.GetType() == typeof(int))
            {
                int intValue = Convert.ToInt32(value);
                rawValue = BitConverter.ToUInt32(BitConverter.GetBytes(intValue), 0);
                iqNumber.SetRawValue(rawValue);
            }
            else if (value.GetType() == typeof(double))
            {
                iqNumber.SetValue(Convert.ToDouble(value));
            }
            else
            {
                rawValue = Convert.ToUInt32(value);
                iqNumber.SetRawValue(rawValue);
            }

            return iqNumber.ToString();
        }

        private string ValueObjectToString(object a)
        {
            // Value names are used only with the default display, and only for plain numeric CLR
            // types. Strings and other objects skip straight to the type-based formatting.
            if (!this.UseCustomDisplayFormat
                && this.Parameter.ValueNames != null
                && this.Parameter.ValueNames.Count > 0
                && IsValid(a))
            {
                // Get the current value and convert to an uint as this is what Name uses for lookup
                uint localValue = DriveUserConverter.ConvertToUInt32(a);

                // Try to retreive the name of the value, if none use default display converter
                string name = this.GetValueName(localValue);
                // If no name is found the value falls through to type formatting, so a value with
                // no name is still shown as a number.
                if (!string.IsNullOrWhiteSpace(name))
                {
                    return name;
                }
            }

            return this.ConvertToString(a, this.Parameter);
        }

        private void ShowWriteError(ParameterViewModel model)
        {
            var loc = (LocalizationProvider)Core.Lib.Utils.FactoryInstanceContainer.Localization;
            // The message box is shown from a background thread, so the setter does not block
            // while the dialog is open.
            var worker = new BackgroundWorker();

            worker.DoWork += (o, args) =>
            {
                string header = loc.GetTranslation("core_parameter_error");
                string prefix = loc.GetTranslation("core_parameter");
                string message = loc.GetTranslation("core_could_not_be_written_to_drive");
                MessageBox.Show(prefix + " " + model.Name + " " + message, header);
            };

            worker.RunWorkerAsync();
        }
    }
}
