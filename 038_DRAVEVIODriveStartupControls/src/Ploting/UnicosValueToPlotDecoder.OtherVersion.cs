/*
 * Picks a plot converter from the DisplayFormat of a value's DisplayUnit rather than from its CLR
 * type, so values with the same data type can be decoded differently depending on how they are
 * formatted for display. RegisterConverters fills the base table keyed by DisplayFormatEnum, and
 * Decode and IsRegistered look up that key for the incoming value.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using System;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class UnicosValueToPlotDecoder : BaseValueToPlotDecoder<DisplayFormatEnum>, IValueToPlotDecoder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double Decode(FormattedValue value)
        {
            // Only a null value or a null DisplayUnit is rejected here; unlike the type-keyed
            // decoder, DisplayFormat is passed on without a check, so a format with no registered
            // converter is left to the base lookup.
            if (value?.DisplayUnit == null)
            {
                throw new ArgumentNullException(string.Format(Resources.Plotting.Text.ArgumentNullForDecoderException));
            }
            return base.Decode(value.DisplayUnit.DisplayFormat, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsRegistered(FormattedValue value)
        {
            // This is the same guard as in Decode, so a caller probing with IsRegistered gets an
            // exception rather than false when the unit is missing.
            if (value?.DisplayUnit == null)
            {
                throw new ArgumentNullException(string.Format(Resources.Plotting.Text.ArgumentNullForDecoderException));
            }
            return base.IsRegistered(value.DisplayUnit.DisplayFormat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterConverters()
        {
            // Of the twenty-six formats registered, ten use CommonDecoder: the four percentage
            // formats, IntegerTo1Decimal, IntegerTo2Decimals, IntegerTo3Decimals,
            // DoubleToOneDecimalPlace, DoubleTo16BitZeroToTwoThousand and SinglePrecision. The
            // other sixteen use RawValueDecoder, so a similar name does not imply the same
            // decoder.
            RegisterConverter(DisplayFormatEnum.DoubleToTwoDecimalPlaces, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.DataWord, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.DoubleToPercentage, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.Boolean, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.DoubleTo16BitZeroToTwoThousand, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.Integer32, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.SinglePrecision, CommonDecoder);
            // This format uses RawValueDecoder, while DoubleTo16BitZeroToTwoThousand uses
            // CommonDecoder. In the same way, DoubleToTwoDecimalPlaces uses a different decoder
            // from DoubleToOneDecimalPlace.
            RegisterConverter(DisplayFormatEnum.DoubleTo16BitZeroToHundred, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerToPercentage, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.Percentage100Format, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerToPercentageOfMaxVoltage, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.DataDWord, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerTo2Decimals, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.OnOffText, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.TimeValue, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.SNTPStatusField, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerTo1Decimal, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.IntegerTo3Decimals, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.DoubleToOneDecimalPlace, CommonDecoder);
            RegisterConverter(DisplayFormatEnum.Integer16, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.UnsignedInteger16, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.UnsignedInteger32, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Hexadecimal, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.Binary, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.DateValue, RawValueDecoder);
            RegisterConverter(DisplayFormatEnum.IpAddress, RawValueDecoder);
        }
    }
}
