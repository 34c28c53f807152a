/*
 * Builds DisplayUnit objects from a native parameter type code plus a numeric format value, from a
 * CLR Type plus a format value, or from a sample value. The native-code overload maps the code to
 * a CLR type and then goes through the Type overload. The Type overload hands the numeric format
 * value to the injected resolver to get the enum.
 */
using System;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    public class DisplayUnitFactory
    {
        private readonly IDisplayFormatEnumResolver _displayFormatEnumResolver;

        public DisplayUnitFactory(IDisplayFormatEnumResolver enumResolver)
        {
            _displayFormatEnumResolver = enumResolver;
        }

        public virtual DisplayUnit Create(ParameterNativeDataType nativeDataType, int displayFormatValue)
        {
            Type type = GetTypeFromParameterNativeDataType(nativeDataType);
            return Create(type, displayFormatValue);
        }

        public virtual DisplayUnit Create(Type type, int displayFormatValue)
        {
            // The null check runs before the resolver is called. The native-code path never
            // reaches it, because that mapping always returns a type.
            if (type == null)
            {
                throw new ArgumentNullException(Resources.Strings.DisplayUnitFactory_NullType_Message);
            }
            var displayUnit = new DisplayUnit();
            displayUnit.DataType = type;
            displayUnit.DisplayFormat = _displayFormatEnumResolver.Resolve(displayFormatValue);
            return displayUnit;
        }

        /// <summary>
        /// Only strings get a distinct unit; every other value, including null and integers such as
        /// 5, gets double with IntegerDecimals0.
        /// </summary>
        public virtual DisplayUnit Create(object value)
        {
            if (value is string)
            {
                return new DisplayUnit(typeof(string), DisplayFormatEnum.StringAscii);
            }

            return new DisplayUnit(typeof(double), DisplayFormatEnum.IntegerDecimals0);
        }

        private Type GetTypeFromParameterNativeDataType(ParameterNativeDataType nativeDataType)
        {
            switch(nativeDataType)
            {
                case ParameterNativeDataType.Int16:
                    return typeof(short);
                case ParameterNativeDataType.UTF8:
                    return typeof(string);
                case ParameterNativeDataType.Float:
                    return typeof(double);
                case ParameterNativeDataType.UInt16:
                    return typeof(ushort);
                case ParameterNativeDataType.UInt32:
                    return typeof(uint);
                // Any native type not listed above, for example a code added to the enum later,
                // falls back to int.
                default:
                    return typeof(int);
            }
        }
    }
}
