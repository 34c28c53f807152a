/*
 * Chooses how a parameter value is shown from the display unit's format code and ignores its data
 * type. Enumeration, the scaled decimal codes, multi-select and the word codes give Integer. The
 * double-word codes give Double, and Bits and Password give Text. Text-like codes such as dates,
 * addresses, versions and free text go to ThrowHelper instead, and so does any code that is not
 * named.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.Parameters;
using DRAVEVIO.Model.Parameters;

using DisplayUnit = DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.DisplayUnit;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Parameters
{
    public class UnicosParameterDisplayValueDataTypeResolver : IParameterDisplayValueDataTypeResolver
    {
        public ParameterDisplayFormat ResolveType(DisplayUnit parameterDisplayUnit)
        {
            // A null display unit fails here, when its format is read.
            var displayFormatEnum = parameterDisplayUnit.DisplayFormat;

            switch (displayFormatEnum)
            {
                case DisplayFormatEnum.Enumeration:
                case DisplayFormatEnum.HDecExa:
                case DisplayFormatEnum.HDecHecto:
                case DisplayFormatEnum.HDecKilo:
                case DisplayFormatEnum.HDecMilli:
                case DisplayFormatEnum.HDecMega:
                case DisplayFormatEnum.HDecMicro:
                case DisplayFormatEnum.HDecNano:
                case DisplayFormatEnum.HDecPico:
                case DisplayFormatEnum.MultiSelect:
                    return ParameterDisplayFormat.Integer;

                // The double-word codes map to Double and the word codes to Integer.
                case DisplayFormatEnum.HBinDoubleWord:
                case DisplayFormatEnum.HDecDoubleWordSigned:
                    return ParameterDisplayFormat.Double;

                case DisplayFormatEnum.HBinWord:
                case DisplayFormatEnum.HDecWordSigned:
                    return ParameterDisplayFormat.Integer;

                // These codes get no mapping of their own and are passed to ThrowHelper with the
                // format as the message argument.
                case DisplayFormatEnum.BinaryCode:
                case DisplayFormatEnum.CamelCase:
                case DisplayFormatEnum.Date:
                case DisplayFormatEnum.Time:
                case DisplayFormatEnum.DateTime:
                case DisplayFormatEnum.IpAddress:
                case DisplayFormatEnum.MacAddress:
                case DisplayFormatEnum.Version:
                case DisplayFormatEnum.FreeText:
                case DisplayFormatEnum.Read_Only:
                    ThrowHelper.ThrowInvalidOperationException(Properties.Resources.DisplayValue_UnknownDataTypeOnDecode,
                                                               parameterDisplayUnit.DisplayFormat);
                    // This return gives the method a value on every path, as the compiler
                    // requires, and it is reached only if the helper returns.
                    return ParameterDisplayFormat.Text;
            }

            // Bits and Password are tested after the switch but behave like cases of it: both give
            // Text.
            if (displayFormatEnum == DisplayFormatEnum.Bits)
            {
                return ParameterDisplayFormat.Text;
            }

            if (displayFormatEnum == DisplayFormatEnum.Password)
            {
                return ParameterDisplayFormat.Text;
            }

            // Reached by any code that neither the switch nor the two checks above name.
            ThrowHelper.ThrowInvalidOperationException(Properties.Resources.DisplayValue_UnknownDataTypeOnDecode,
                                                       parameterDisplayUnit.DisplayFormat);
            return ParameterDisplayFormat.Text;
        }
    }
}
