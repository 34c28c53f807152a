/*
 * Turns a FormattedValue into a double for plotting by choosing a converter from the CLR type
 * stored in its DisplayUnit.DataType. RegisterConverters fills the base class's table keyed by
 * Type, and Decode and IsRegistered both look up that same key after rejecting values that have no
 * unit or no data type.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using System;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// This decoder supports basic CLR types.
    /// </summary>
    public class CommonValueToPlotDecoder : BaseValueToPlotDecoder<Type>, IValueToPlotDecoder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double Decode(FormattedValue value)
        {
            // The null-conditional makes a null value, a null DisplayUnit and a null DataType all
            // end in the same ArgumentNullException, so the base lookup always receives a non-null
            // Type.
            if (value?.DisplayUnit == null || value.DisplayUnit.DataType == null)
            {
                throw new ArgumentNullException(string.Format(Resources.Plotting.Text.ArgumentNullForDecoderException));
            }
            return base.Decode(value.DisplayUnit.DataType, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsRegistered(FormattedValue value)
        {
            if (value?.DisplayUnit == null || value.DisplayUnit.DataType == null)
            {
                throw new ArgumentNullException(string.Format(Resources.Plotting.Text.ArgumentNullForDecoderException));
            }
            return base.IsRegistered(value.DisplayUnit.DataType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterConverters()
        {
            // Every numeric CLR type listed here goes to CommonDecoder, and only bool goes to
            // RawValueDecoder; a type that is not listed, such as string or char, gets no entry in
            // this table.
            RegisterConverter(typeof(float), CommonDecoder);
            RegisterConverter(typeof(bool), RawValueDecoder);
            RegisterConverter(typeof(ulong), CommonDecoder);
            RegisterConverter(typeof(decimal), CommonDecoder);
            RegisterConverter(typeof(uint), CommonDecoder);
            RegisterConverter(typeof(double), CommonDecoder);
            RegisterConverter(typeof(int), CommonDecoder);
            RegisterConverter(typeof(sbyte), CommonDecoder);
            RegisterConverter(typeof(long), CommonDecoder);
            RegisterConverter(typeof(short), CommonDecoder);
            RegisterConverter(typeof(ushort), CommonDecoder);
            RegisterConverter(typeof(byte), CommonDecoder);
        }
    }
}
