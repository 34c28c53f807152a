/*
 * Turns a FormattedValue into a double for plotting by keying on its display unit's DisplayFormat
 * and handing off to the base class's per-format decoder table. Decode and IsRegistered both
 * reject a null value or null DisplayUnit before reading the format. RegisterConverters fills the
 * table, pairing each listed format with either the base CommonDecoder or RawValueDecoder.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Implementation of IValueToPlotDecoder for Unicos FormattedValues. It is a factory with ability
    /// to automatically register and resolve default decoding lambdas.
    /// </summary>
    public class UnicosValueToPlotDecoder : BaseValueToPlotDecoder<DisplayFormatEnum>, Api.Plotting.IValueToPlotDecoder
    {
        /// <summary>
        /// Dispatches on DisplayUnit.DisplayFormat, so the decoder is chosen by format alone; for
        /// example, an IntegerDecimals2 value is passed to CommonDecoder.
        /// </summary>
        public override double Decode(FormattedValue value)
        {
            // Both null checks come first because the format lookup below dereferences
            // DisplayUnit; a missing unit raises the same ArgumentNullException as a missing
            // value.
            if (value == null || value.DisplayUnit == null)
                throw new System.ArgumentNullException(string.Format(UnicosTextResource.Format_ArgumentNull, Strings.FormattedValueParameterName));

            return base.Decode(value.DisplayUnit.DisplayFormat, value);
        }

        public override bool IsRegistered(FormattedValue value)
        {
            if (value == null || value.DisplayUnit == null)
                throw new System.ArgumentNullException(string.Format(UnicosTextResource.Format_ArgumentNull, Strings.FormattedValueParameterName));

            // Checks only whether the value's format key has a decoder; the value's content is not
            // inspected.
            return base.IsRegistered(value.DisplayUnit.DisplayFormat);
        }

        /// <summary>
        /// Each format is registered once here; formats not listed are left without a decoder in
        /// this class.
        /// </summary>
        protected override void RegisterConverters()
        {
            // IntegerDecimals0 through IntegerDecimals9 use CommonDecoder, registered out of
            // numeric order, which has no effect on the mapping.
            RegisterConverter(DisplayFormatEnum.IntegerDecimals0, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals4, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals1, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals2, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals5, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals6, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals7, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals8, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals9, base.CommonDecoder);
            // IntegerDecimals10 is the one IntegerDecimals entry paired with RawValueDecoder
            // rather than CommonDecoder.
            RegisterConverter(DisplayFormatEnum.IntegerDecimals10, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerDecimals3, base.CommonDecoder);
            // From here on, the version, string, date, time, duration, binary, hex and
            // packed-boolean formats all map to RawValueDecoder.
            RegisterConverter(DisplayFormatEnum.Version, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.StringID, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.StringAscii5, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Date, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.ShortDate, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Time, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Duration, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.StringAscii, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.StringUtf8, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.ShortStringUtf8, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.PackedBooleanBin, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.PackedBooleanHex, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Bin, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Hex, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Hex8Mask, base.RawValueDecoder);
        }
    }
}
