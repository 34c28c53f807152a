/*
 * Converts raw parameter values into the integer text written into EDS files. Format scales by
 * 10^DisplayFormat and clamps to the 32-bit signed or unsigned range, choosing signedness from
 * DataInfo. Format16bit scales the same way but shrinks out-of-range values by powers of ten until
 * they fit 16 bits. The remaining methods read DataInfo bit flags, where bit 0 marks signed 16-bit
 * support and bit 1 unsigned.
 */
using System;
using System.Globalization;
using System.Text;

using Core.Lib;

namespace EDSExporter
{
    /// <summary>
    /// Abstract with only static members, so it is used without creating instances.
    /// </summary>
    public abstract class EDSParameterFormatter
    {
        #region Public Methods and Operators

        /// <summary>
        /// Formats the value according to the parameter data type and scaling. If value is null, an empty string
        /// is returned.
        /// </summary>
        /// <param name="value"> </param>
        /// <param name="parameter"> </param>
        /// <returns> </returns>
        public static string Format(object value, EDSDriveParameter parameter)
        {
            if (value != null)
            {
                int commaPos = value.ToString().IndexOf(',');
            }

            if (value != null)
            {
                string tmpValue;
                // DataInfo is read both as an EDSDataType value here and as bit flags in
                // InternalTypeIsSigned; a parameter counts as signed if either reading says so.
                EDSDataType fieldType = (EDSDataType)parameter.DataInfo;
                // Converting to Single first means a value that is not numeric throws here, before
                // any fallback.
                Single floatValue = Convert.ToSingle(value);

                if (parameter.DisplayFormat > 0)
                {
                    // Example: 12.34 with DisplayFormat 2 gives about 1234, within float
                    // precision.
                    double result = Convert.ToSingle(value) * Math.Pow(10, parameter.DisplayFormat);

                    if (fieldType == EDSDataType.SignedInt32 || fieldType == EDSDataType.SignedIntWith16bitSupport
                        || fieldType == EDSDataType.SignedIntNoFloat
                        || fieldType == EDSDataType.SignedIntWith16bitSupportNoFloat
                        || fieldType == EDSDataType.Signed16bitOnly || InternalTypeIsSigned(parameter))
                    {
                        try
                        {
                            // Convert.ToInt32 on a double rounds to nearest with ties to even, so
                            // 12.5 becomes 12.
                            tmpValue = Convert.ToInt32(result).ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            // Any conversion failure clamps by sign, so 3e9 gives "2147483647".
                            tmpValue = result > 0 ? "2147483647" : "-2147483648";
                        }
                    }
                    else
                    {
                        try
                        {
                            tmpValue = Convert.ToUInt32(result).ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            // Values that round below zero make the UInt32 conversion throw, and
                            // the result becomes "0".
                            tmpValue = result > 0 ? "4294967295" : "0";
                        }
                    }

                    return tmpValue;
                }
                else
                {
                    // This list matches the scaled branch.
                    if (fieldType == EDSDataType.SignedInt32 || fieldType == EDSDataType.SignedIntWith16bitSupport
                        || fieldType == EDSDataType.SignedIntNoFloat
                        || fieldType == EDSDataType.SignedIntWith16bitSupportNoFloat
                        || fieldType == EDSDataType.Signed16bitOnly || InternalTypeIsSigned(parameter))
                    {
                        try
                        {
                            // Unscaled values go straight through Convert, so a fractional value
                            // is rounded the same way.
                            tmpValue = Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            // Clamping uses floatValue's sign because the conversion of value
                            // itself is what failed.
                            tmpValue = (floatValue > 0) ? "2147483647" : "-2147483648";
                        }

                        return tmpValue;
                    }
                    else
                    {
                        try
                        {
                            tmpValue = Convert.ToUInt32(value).ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            tmpValue = (floatValue > 0) ? "4294967295" : "0";
                        }

                        return tmpValue;
                    }
                }
            }
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        public static string Format16bit(object value, EDSDriveParameter parameter, bool signed)
        {
            if (value != null)
            {
                var fieldType = (EDSDataType)parameter.DataInfo;
                Single floatValue = Convert.ToSingle(value);
                double tmpValue;
                if (parameter.DisplayFormat > 0)
                {
                    tmpValue = Convert.ToSingle(value) * Math.Pow(10, parameter.DisplayFormat);
                }
                else
                {
                    // Any numeric boxed type is converted to double.
                    tmpValue = Convert.ToDouble(value);
                }

                // The bounds are -32768 to 32767 when signed and 0 to 65535 when unsigned.
                int minValue = signed ? Int16.MinValue : UInt16.MinValue;
                int maxValue = signed ? Int16.MaxValue : UInt16.MaxValue;
                // This loop returns on its first pass, so for the unsigned range any value at or
                // below zero yields "0".
                while ((minValue == 0) && (tmpValue <= 0))
                {
                    return minValue.ToString();
                }
                // Out-of-range values are divided by 10 until they fit instead of being clamped:
                // unsigned 700000 becomes 7000, and signed -50000 becomes -5000.
                while ((tmpValue < minValue) || (tmpValue > maxValue))
                {
                    tmpValue /= 10;
                }


                if (signed)
                {
                    short tmpValueAsShort;
                    try
                    {
                        // Rounds to nearest with ties to even; a failure is rethrown as
                        // ArgumentOutOfRangeException with text giving the original and the
                        // reduced value.
                        tmpValueAsShort = Convert.ToInt16(tmpValue);
                    }
                    catch (Exception)
                    {
                        var stringBuilder = new StringBuilder();
                        stringBuilder.Append("Could not convert value: ");
                        stringBuilder.Append(floatValue);
                        stringBuilder.Append(" to int16! Internal result was: ");
                        stringBuilder.Append(tmpValue);
                        throw new ArgumentOutOfRangeException(stringBuilder.ToString());
                    }

                    return tmpValueAsShort.ToString();
                }
                else
                {
                    ushort tmpValueAsUshort;
                    try
                    {
                        // Same conversion and error handling as the signed branch, for the
                        // unsigned range.
                        tmpValueAsUshort = Convert.ToUInt16(tmpValue);
                    }
                    catch (Exception)
                    {
                        var stringBuilder = new StringBuilder();
                        stringBuilder.Append("Could not convert value: ");
                        stringBuilder.Append(floatValue);
                        stringBuilder.Append(" to UInt16! Internal result was: ");
                        stringBuilder.Append(tmpValue);
                        throw new ArgumentOutOfRangeException(stringBuilder.ToString());
                    }

                    return tmpValueAsUshort.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true if the parameter can use 16 bit format. signed is set to true if   the value is signed false 
        /// if unsigned.
        /// </summary>
        /// <param name="parameter"> </param>
        /// <param name="signed"> </param>
        /// <returns> </returns>
        public static bool Has16BitSupport(EDSDriveParameter parameter, out bool signed)
        {
            // Bit 0 is tested first, so a DataInfo with both bits 0 and 1 set reports signed.
            if ((parameter.DataInfo & 1) == 1)
            {
                signed = true;
                return true;
            }
            if ((parameter.DataInfo & 2) == 2)
            {
                signed = false;
                return true;
            }
            signed = false;
            return false;
        }

        /// <summary>
        /// Returns true if the parameter has a scaling property.
        /// </summary>
        /// <param name="parameter"> </param>
        /// <returns> </returns>
        /// 
        public static bool IsScaled(EDSDriveParameter parameter)
        {
            // Only DisplayFormat 1 to 9 counts as scaled here, while Format and Format16bit scale
            // for any positive DisplayFormat.
            return parameter.DisplayFormat > 0 && parameter.DisplayFormat < 10;
        }

        /// <summary>
        /// If parameter can use 16 bit format the signed depends on the value of IsSigned16Bit, otherwise false
        /// is returned.
        /// </summary>
        /// <param name="parameter"> </param>
        /// <returns> </returns>
        public static bool IsSigned16Bit(EDSDriveParameter parameter)
        {
            // Bit 0 of DataInfo is the same signed 16-bit flag that Has16BitSupport checks.
            if ((parameter.DataInfo & 1) == 1)
            {
                return true;
            }
            return (parameter.DataInfo & 2) == 1;
        }

        #endregion

        #region Methods

        private static bool InternalTypeIsSigned(EDSDriveParameter parameter)
        {
            // Any of the flags 1, 4 or 16 in DataInfo marks the value as signed for Format, even
            // when the EDSDataType reading is not one of the listed signed kinds.
            if ((parameter.DataInfo & 1) == 1 || (parameter.DataInfo & 4) == 4 || (parameter.DataInfo & 16) == 16)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
