/*
 * Converts a FormattedValue into a double for plotting by looking up a converter keyed by the CLR
 * type in the value's DisplayUnit.DataType. The base decoder holds that type-to-converter registry
 * and does the lookup, while this class supplies the key and fills the registry in
 * RegisterConverters.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using System;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class CommonValueToPlotDecoder : BaseValueToPlotDecoder<Type>, IValueToPlotDecoder
    {
        /// <summary>
        /// The value, its DisplayUnit and its DataType must all be non-null, because the DataType
        /// is the key for the base lookup; if any is missing, an ArgumentNullException naming value
        /// is thrown.
        /// </summary>
        public override double Decode(FormattedValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.DisplayUnit == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.DisplayUnit.DataType == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return base.Decode(value.DisplayUnit.DataType, value);
        }

        /// <summary>
        /// The same checks as Decode apply, so a value with no DisplayUnit or DataType throws here
        /// instead of returning false.
        /// </summary>
        public override bool IsRegistered(FormattedValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.DisplayUnit == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (value.DisplayUnit.DataType == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return base.IsRegistered(value.DisplayUnit.DataType);
        }

        protected override void RegisterConverters()
        {
            // The numeric primitive types listed here share CommonDecoder; a type not registered
            // here, such as char or string, is not registered by this method.
            base.RegisterConverter(typeof(sbyte), CommonDecoder);
            base.RegisterConverter(typeof(float), CommonDecoder);
            base.RegisterConverter(typeof(ulong), CommonDecoder);
            base.RegisterConverter(typeof(uint), CommonDecoder);
            base.RegisterConverter(typeof(double), CommonDecoder);
            base.RegisterConverter(typeof(decimal), CommonDecoder);
            base.RegisterConverter(typeof(byte), CommonDecoder);
            base.RegisterConverter(typeof(long), CommonDecoder);
            base.RegisterConverter(typeof(int), CommonDecoder);
            base.RegisterConverter(typeof(ushort), CommonDecoder);
            base.RegisterConverter(typeof(short), CommonDecoder);

            // Bool gets RawValueDecoder instead of the numeric path.
            base.RegisterConverter(typeof(bool), RawValueDecoder);
        }
    }
}
