/*
 * Chooses how a parameter value is shown from its CLR data type alone. The display-unit overload
 * reads only DataType and hands it to the type overload. That overload compares the type for exact
 * equality against a fixed set of types and throws InvalidOperationException for anything else.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.Parameters;
using DRAVEVIO.Model.Parameters;
using System;

using DisplayUnit = DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.DisplayUnit;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Parameters
{
    public class DefaultParameterDisplayValueDataTypeResolver : IParameterDisplayValueDataTypeResolver, IParameterDisplayFormatByTypeResolver
    {

        /// <summary>
        /// A null display unit fails here when DataType is read, before any type check runs.
        /// </summary>
        public ParameterDisplayFormat ResolveType(DriveStartup.DriveConnectivity.Api.DisplayFormat.DisplayUnit parameterDisplayUnit) => ResolveType(parameterDisplayUnit.DataType);
        /// <summary>
        /// Maps a CLR data type to how the value is shown. Integral types, including bool,
        /// map to Integer; float and double map to Double; only string maps to Text.
        /// </summary>
        public ParameterDisplayFormat ResolveType(Type type)
        {
            // Every check uses exact type equality, so their order does not matter. Nullable forms
            // such as int?, and other types such as byte or decimal, match none of them.
            if (type == typeof(ulong))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(bool))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(long))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(float))
            {
                return ParameterDisplayFormat.Double;
            }

            if (type == typeof(double))
            {
                return ParameterDisplayFormat.Double;
            }

            if (type == typeof(ushort))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(int))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(string))
            {
                return ParameterDisplayFormat.Text;
            }

            if (type == typeof(uint))
            {
                return ParameterDisplayFormat.Integer;
            }

            if (type == typeof(short))
            {
                return ParameterDisplayFormat.Integer;
            }

            // The message is built from a resource format with the unmatched type inserted, e.g.
            // typeof(decimal).
            throw new InvalidOperationException(string.Format(Properties.Resources.DisplayValue_UnknownDataTypeOnConvert, type));
        }
    }
}
