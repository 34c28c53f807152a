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
        /// Resolves the decoder from the value's own display format, so the caller never picks one;
        /// a format absent from RegisterConverters is handled by the base class, not here.
        /// </summary>
        public override double Decode(FormattedValue value)
        {
            // DisplayUnit is checked with the value because the format key is read from it; either
            // being null raises the same ArgumentNullException naming the formatted value.
            if (value == null || value.DisplayUnit == null)
                throw new System.ArgumentNullException(string.Format(UnicosTextResource.Format_ArgumentNull, Strings.FormattedValueParameterName));

            return base.Decode(value.DisplayUnit.DisplayFormat, value);
        }

        /// <summary>
        /// Same null rule as Decode, so probing a value throws rather than returning false when the
        /// value or its unit is missing.
        /// </summary>
        public override bool IsRegistered(FormattedValue value)
        {
            if (value == null || value.DisplayUnit == null)
                throw new System.ArgumentNullException(string.Format(UnicosTextResource.Format_ArgumentNull, Strings.FormattedValueParameterName));

            return base.IsRegistered(value.DisplayUnit.DisplayFormat);
        }

        /// <summary>
        /// Each format maps to exactly one decoder: formats given CommonDecoder go through the base
        /// class's general decoding, those given RawValueDecoder are plotted from their raw value.
        /// The listing order carries no meaning.
        /// </summary>
        protected override void RegisterConverters()
        {
            RegisterConverter(DisplayFormatEnum._0X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._4X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._1X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._2X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._5X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._6X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._7X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._8X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._9X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._10X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._3X, base.CommonDecoder);
            RegisterConverter(DisplayFormatEnum._37X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._38X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._39X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._40X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._41X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._42X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._43X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._34X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._35X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._36X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._20X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._21X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._22X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._23X, base.RawValueDecoder);
            RegisterConverter(DisplayFormatEnum._31X, base.RawValueDecoder);
        }
    }
}
