using System;
using DRAVEVIO.Drives.DriveBase;

namespace Core.Lib.Utils
{
    /// <summary>
    /// This class serves as a converter from system-types to the required drive user-types.
    /// </summary>
    public class DriveUserConverter
    {
        /// <summary>
        /// A helper method to convert a system-type object to a drive user-type object.
        /// </summary>
        /// <param name="valueToConvert">The object that shall be converted to Int16</param>
        /// <returns>An object with type defined by driveUserDataType, which is provided by the drive.</returns>
        public static object ConvertValue(object valueToConvert, object driveUserDataType)
        {
            if (driveUserDataType is Int16)
            {
                return Convert.ToInt16(valueToConvert);
            }
            else if (driveUserDataType is Single)
            {
                return Convert.ToSingle(valueToConvert);
            }
            else
            {
                return Convert.ToUInt16(valueToConvert);
            }
        }

        /// <summary>
        /// A helper method to convert a Single object to a drive user-type object.
        /// </summary>
        /// <param name="valueToConvert">The object that shall be converted to Int16</param>
        /// <returns>An object with type defined by driveUserDataType, which is provided by the drive.</returns>
        public static object ConvertValue(float valueToConvert, object driveUserDataType)
        {
            // Int16, Single and UInt16 yield the drive's type; anything else yields UInt32. The Int16 and
            // UInt32 casts truncate the fraction, and their out-of-range values are not checked.
            if (driveUserDataType is Int16)
            {
                return (Int16)valueToConvert;
            }
            else if (driveUserDataType is Single)
            {
                return valueToConvert;
            }
            else if (driveUserDataType is UInt16)
            {
                return Convert.ToUInt16(valueToConvert);
            }
            else
            {
                return (UInt32)valueToConvert;
            }
        }

        /// <summary>
        /// Converts an object to the type Int16
        /// </summary>
        /// <param name="valueToConvert">The object that shall be converted to Int16</param>
        /// <returns>The object converted to Int16</returns>
        public static Int16? ConvertToInt16(object valueToConvert)
        {
            if (valueToConvert != null && Int16.TryParse(valueToConvert.ToString(), out Int16 result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Converts an object to the type UInt32
        /// </summary>
        /// <param name="valueToConvert">The object that shall be converted to UInt32</param>
        /// <returns>The object converted to UInt32</returns>
        public static UInt32? ConvertToUInt32(object valueToConvert)
        {
            if (valueToConvert != null && UInt32.TryParse(valueToConvert.ToString(), out UInt32 result))
            {
                return result;
            }
            return null;
        }
    }
}
