/*
 * Turns text and raw values taken from UFF data into drive-parameter terms: it parses delimited
 * "group.index" lists, reads German-formatted number strings as scaled doubles, stores a raw uint
 * into a DriveParameter according to its type, and maps UFF value types and display-format codes
 * onto the program's enums. The helpers keep no fields and share no state, so they can be called
 * in any order. UpdateParameterValFromUff depends on the parameter's TypeAsInt, NativeDataType,
 * Group and DisplayDecimals already being set, because those choose how the value is converted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using log4net;
using UffTool;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        #region Helper

        internal static class OfflineDriveX80Helper
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static List<GrpIndex> ParseParamList(string list, char delim = ';')
            {
                var result = new List<GrpIndex>();

                // Each delimited entry is handled on its own, and a bad entry is dropped rather
                // than failing the whole list, so "10.2;x;5" yields only Group 10, Index 2.
                foreach (var pair in list.Split(delim))
                {
                    var idx = pair.Split('.');

                    // Only the first two dot-separated parts are read, so "3.4.5" gives Group 3,
                    // Index 4. An entry with no dot, or a part that is not an integer, is skipped.
                    if (idx.Length < 2 || false == int.TryParse(idx[0], out int grp) ||
                        false == int.TryParse(idx[1], out int ind))
                        continue;

                    result.Add(new GrpIndex
                    {
                        Group = grp,
                        Index = ind
                    });
                }

                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static double GetStrValueAsDouble(string val, int displayDecimals, ParameterNativeDataType type)
            {
                double result = 0;
                if (string.IsNullOrEmpty(val))
                    return result;

                // The de-DE culture reads a comma as the decimal mark and a dot as the thousands
                // separator, so "1.234,5" parses to 1234.5 whatever the machine's culture is.
                var ns = NumberStyles.Number;
                var culture = CultureInfo.CreateSpecificCulture("de-DE");

                // A failed parse also ends at 0. Together with the empty check above, this means
                // the method never reports bad input and always returns 0 instead.
                if (false == double.TryParse(val, ns, culture, out result))
                    result = 0;

                // Float values and values with no display decimals come back unscaled.
                if (type == ParameterNativeDataType.Float || displayDecimals <= 0)
                    return result;

                // Other types are turned into a fixed-point integer: with "12,5" and 2 decimals,
                // 12.5 × 10² = 1250.
                result *= Math.Pow(10.0, displayDecimals);
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void UpdateParameterValFromUff(uint uffVal, DriveParameter parameter)
            {
                float fval;
                // Type codes 101 to 131 are the same range that GetParameterType passes straight
                // through. For these, the uint is stored unchanged and no native-type conversion
                // happens.
                if (parameter.TypeAsInt > 100 && parameter.TypeAsInt < 132)
                {
                    parameter.RawValue = uffVal;
                    return;
                }

                switch (parameter.NativeDataType)
                {
                    case ParameterNativeDataType.Float:
                        {
                            // In group 200 the 32 bits are read as an IEEE single, so 0x3F800000
                            // becomes 1.0f. In other groups the bits are read as a signed int and
                            // then divided by 10^DisplayDecimals; in the default unchecked
                            // context, 0xFFFFFF9C becomes -100, which with 2 decimals is -1.0.
                            if (parameter.Group == 200)
                                fval = BitConverter.ToSingle(BitConverter.GetBytes(uffVal), 0);
                            else
                                fval = (float)((int)uffVal / Math.Pow(10, parameter.DisplayDecimals));

                            break;
                        }
                    default:
                        // All non-float types go to the ConvertValue extension, and the early
                        // return skips the float assignment below.
                        parameter.RawValue = uffVal.ConvertValue(parameter.NativeDataType);
                        return;
                }

                // Only the Float branch reaches this line.
                parameter.RawValue = fval;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static ParameterNativeDataType MapUffDataType(UffTool.UffSections.ValueDataType uffDataType)
            {
                // Any UFF type not listed below falls back to UInt16. The default label sitting
                // first does not matter, because C# matches case labels regardless of their order.
                ParameterNativeDataType nativeDataType = ParameterNativeDataType.UInt16;
                switch (uffDataType)
                {
                    default:
                        break;
                    case UffTool.UffSections.ValueDataType.U16:
                        nativeDataType = ParameterNativeDataType.UInt16;
                        break;
                    case UffTool.UffSections.ValueDataType.U32:
                        nativeDataType = ParameterNativeDataType.UInt32;
                        break;
                    case UffTool.UffSections.ValueDataType.E_EXT_FLOAT:
                        nativeDataType = ParameterNativeDataType.Float;
                        break;
                }

                return nativeDataType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DriveParameterType GetParameterType(uint displayFormat)
            {
                DriveParameterType result = DriveParameterType.Unknown;

                // Codes 0 to 9 all mean a plain decimal display.
                if (displayFormat < 10)
                {
                    result = DriveParameterType.Decimal;
                }
                else if (displayFormat > 100 && displayFormat < 132)
                {
                    // Codes 101 to 131 are cast directly to the enum value.
                    result = (DriveParameterType)displayFormat;
                }
                else
                {
                    // Codes 10 to 19, 44 to 100 (100 included), and 132 or higher go to the
                    // default label and stay Unknown. Codes 24, 25, 33 and 38 are mapped to
                    // Unknown explicitly, which gives the same result.
                    switch (displayFormat)
                    {
                        case 20:
                        case 22:
                            result = DriveParameterType.Binary;
                            break;
                        case 21:
                        case 23:
                            result = DriveParameterType.Hex;
                            break;
                        case 26:
                            result = DriveParameterType.ParameterIndexAndDataType;
                            break;
                        case 27:
                            result = DriveParameterType.BitPointer;
                            break;
                        case 28:
                            result = DriveParameterType.ParameterPointer;
                            break;
                        case 29:
                            result = DriveParameterType.ParameterIndex;
                            break;
                        case 30:
                            result = DriveParameterType.Uint8Mask;
                            break;
                        case 31:
                            result = DriveParameterType.Hex8Mask;
                            break;
                        case 32:
                            result = DriveParameterType.PasscodeMask;
                            break;
                        case 34:
                            result = DriveParameterType.StringASCII;
                            break;
                        case 35:
                            result = DriveParameterType.StringUTF8;
                            break;
                        case 36:
                            result = DriveParameterType.ShortStringUTF8;
                            break;
                        case 37:
                            result = DriveParameterType.Version;
                            break;
                        case 39:
                            result = DriveParameterType.StringAscii5;
                            break;
                        case 40:
                            result = DriveParameterType.Date;
                            break;
                        case 41:
                            result = DriveParameterType.ShortDate;
                            break;
                        case 42:
                            result = DriveParameterType.TimeOfDay;
                            break;
                        case 43:
                            result = DriveParameterType.Duration;
                            break;
                        default:
                            break;
                        case 24:
                        case 25:
                        case 33:
                        case 38:
                            result = DriveParameterType.Unknown;
                            break;
                    }
                }

                return result;
            }

        }

        #endregion

    }
}
