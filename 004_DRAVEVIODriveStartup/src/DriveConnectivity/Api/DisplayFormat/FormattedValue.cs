/*
 * Holds a value's display text together with its DisplayUnit, an optional raw value and an
 * associated data item. The raw value can only be set through a constructor and is read-only
 * afterwards. Clone duplicates the unit through its own Clone and passes the raw value through a
 * type round-trip.
 */
using System;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    public class FormattedValue : ICloneable
    {
        /// <summary>
        /// The zero text uses the current culture's ToString, whereas the NaN text below uses the
        /// invariant culture.
        /// </summary>
        public static readonly FormattedValue Double = new FormattedValue(new DisplayUnit(typeof(double), DisplayFormatEnum.IntegerDecimals0), 0d.ToString(), 0d);
        public static readonly FormattedValue NaN = new FormattedValue(new DisplayUnit(typeof(string), DisplayFormatEnum.StringAscii), double.NaN.ToString(CultureInfo.InvariantCulture), double.NaN);

        private readonly object _rawValue;

        public FormattedValue()
        {
        }

        public FormattedValue(DisplayUnit displayUnit, string value) : this(displayUnit, value, null)
        {
        }

        public FormattedValue(DisplayUnit displayUnit, string value, object rawValue)
        {
            DisplayUnit = displayUnit;
            Value = value;
            _rawValue = rawValue;
        }

        public virtual Core.Lib.Interface.IDataItem DataItem { get; set; }

        public virtual DisplayUnit DisplayUnit { get; set; }

        public virtual object RawValue { get { return _rawValue; } }

        public virtual string Value { get; set; }

        public virtual object Clone()
        {
            // Clone needs DisplayUnit to be set, since it is dereferenced here. DataItem is copied
            // by reference.
            return new FormattedValue(DisplayUnit.Clone() as DisplayUnit, Value, TypeSafeRawValue(_rawValue))
            {
                DataItem = DataItem
            };
        }

        public override string ToString()
        {
            // A null raw value is formatted as an empty string.
            return string.Format(Resources.Strings.FormattedValue_ToString, Value, RawValue ?? string.Empty);
        }

        private object TypeSafeRawValue(object rawValue)
        {
            // Null is returned early because rawValue.GetType() below would throw on null.
            if (rawValue == null)
                return null;
            return Convert.ChangeType(rawValue, rawValue.GetType());
        }
    }
}
