/*
 * Converts values to text for export: null gives an empty string, a boxed bool gives one of two
 * resource strings, and anything else is formatted with the invariant culture. The unit-aware
 * overload first tries the base class's unit formatting and, if that throws, falls back to this
 * plain conversion. The base class also receives its packed-boolean hex format from resources.
 */
using System;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Decoders
{
    /// <summary>
    /// Represents the export decoder.
    /// </summary>
    public class ExportDecoder : DisplayFormatDecoder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDecoder"/> class.
        /// </summary>
        public ExportDecoder()
        {
        }

        /// <inheritdoc />
        public override string Decode(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value.GetType() == typeof(bool))
            {
                return (bool)value
                    ? Properties.Resources.Global_distinction_true
                    : Properties.Resources.Global_distinction_false;
            }

            // The invariant culture keeps the output the same on every locale, e.g. 1.5 is written
            // as 1.5 and not as 1,5.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public override string Decode(Api.DisplayFormat.DisplayUnit displayUnit, object value)
        {
            try
            {
                return base.Decode(displayUnit, value);
            }
            catch
            {
                return Decode(value);
            }
        }

        /// <inheritdoc />
        protected override string PackedBooleanHexFormat => Properties.Resources.HexFormat_LeadingZero;
    }
}
