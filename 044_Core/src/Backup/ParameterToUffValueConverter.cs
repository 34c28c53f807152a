/*
 * Turns one drive parameter's value into the 32-bit number stored in a UFF file. The out argument
 * reports whether that number is unsigned or signed. The numeric type code comes from the EDS type
 * when it is positive, otherwise from the native type, and it selects the branch. Values with
 * display decimals are first scaled to whole numbers. A null result marks a value that was not
 * converted, and its out type is then U32.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Text;
using UffTool.UffSections;

namespace Core.Backup
{
    /// <summary>
    /// Converts the value of a parameter to a UFF value, which is a 32-bit value.
    /// </summary>
    public class ParameterToUffValueConverter
    {
        /// <summary>
        /// Conversion of parameter raw data to a UFF parameter value.
        /// </summary>
        /// <param name="parameter">The parameter</param>
        public static uint? ConvertToUFFValue(DriveParameter parameter, out UffTool.UffSections.ValueDataType uffValueDatatype)
        {
            // Null stays the result for unmatched type codes and for unsigned values that fail to
            // convert.
            uint? value = null;
            //in case of error the data type is handled also as unsigned
            uffValueDatatype = ValueDataType.U32;

            // Zero matches no case, so a parameter with neither type set goes to the default
            // branch.
            int driveParameterDataType = 0;

            if (parameter.EDSDataType > 0)
            {
                driveParameterDataType = parameter.EDSDataType;
            }
            else if (parameter.NativeDataType != ParameterNativeDataType.None)
            {
                driveParameterDataType = (int)(parameter.NativeDataType);
            }


            switch (driveParameterDataType)
            {
                // Codes are matched as plain numbers, whichever source they came from; 2 and 8
                // take the unsigned path.
                case 2:
                case 8:
                    {
                        byte[]? bytes = null;
                        if (parameter.DisplayDecimals > 0)
                        {
                            // Scaling turns decimals into an integer, and Convert then rounds to
                            // the nearest whole number. Example: 12.34 with two decimals gives
                            // 1234.
                            double _tempValue = Convert.ToDouble(parameter.Value) * Math.Pow(10, parameter.DisplayDecimals);

                            try
                            {
                                // Above uint.MaxValue this throws OverflowException, which the
                                // catch below handles.
                                bytes = BitConverter.GetBytes(Convert.ToUInt32(_tempValue));
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error("Converting U32 parameter, value to big, set U64: " + ex.Message);

                                //value to big, set it to 64 bit
                                bytes = BitConverter.GetBytes(Convert.ToUInt64(_tempValue));
                            }

                            // Only the first four bytes are read, which on a little-endian host
                            // are the low 32 bits. Example: 5,000,000,000 becomes 705,032,704. A
                            // negative scaled value fails both conversions, and the second
                            // exception leaves the method.
                            value = BitConverter.ToUInt32(bytes, 0);
                        }
                        else
                        {
                            try
                            {
                                // Without decimals, a failed conversion only logs and leaves value
                                // null, so the parameter yields no UFF value.
                                bytes = BitConverter.GetBytes(Convert.ToUInt32(parameter.Value));
                                value = BitConverter.ToUInt32(bytes, 0);
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error("Converting U32 parameter, value to big, set skip this parameter: " + ex.Message);
                            }

                        }
                        uffValueDatatype = ValueDataType.U32;
                        break;
                    }
                // Codes 1, 4 and 16 are converted through a 64-bit integer and stored as its low
                // 32 bits.
                case 1:
                case 4:
                case 16:
                    {
                        byte[] bytes;

                        if (parameter.DisplayDecimals > 0)
                        {
                            double _tempValue = Convert.ToDouble(parameter.Value) * Math.Pow(10, parameter.DisplayDecimals);

                            bytes = BitConverter.GetBytes(Convert.ToInt64(_tempValue));
                            // The low 32 bits keep the two's complement pattern, so -1 becomes
                            // 4294967295. This branch has no try block, so a value that Convert
                            // rejects throws out of the method.
                            value = BitConverter.ToUInt32(bytes, 0);
                        }
                        else
                        {
                            bytes = BitConverter.GetBytes(Convert.ToInt64(parameter.Value));
                            value = BitConverter.ToUInt32(bytes, 0);
                        }

                        uffValueDatatype = ValueDataType.E_EXT_I32;
                        break;
                    }
                default:
                    {
                        //ignore it
                        Logger.Instance.Error("Parameters to U32 Value, EDS Type mismatch");
                        value = null;
                        uffValueDatatype = ValueDataType.U32;
                        break;
                    }
            }

            return value;
        }
    }
}
