using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
    public static class ExtensionMethods
    {
        public static string ConvertToString(this float val, int decimals)
        {
            string returnValue;
            switch (decimals)
            {
                case 1:
                    // The "#" placeholders drop trailing zeros and the leading zero, so 0.5f
                    // becomes ".5" and 0 becomes an empty string.
                    returnValue = val.ToString("#.#", CultureInfo.InvariantCulture);
                    break;
                case 2:
                    returnValue = val.ToString("#.##", CultureInfo.InvariantCulture);
                    break;
                case 3:
                    returnValue = val.ToString("#.###", CultureInfo.InvariantCulture);
                    break;
                case 4:
                    returnValue = val.ToString("#.####", CultureInfo.InvariantCulture);
                    break;
                case 5:
                    returnValue = val.ToString("#.#####", CultureInfo.InvariantCulture);
                    break;
                case 6:
                    returnValue = val.ToString("#.######", CultureInfo.InvariantCulture);
                    break;
                case 7:
                    returnValue = val.ToString("#.#######", CultureInfo.InvariantCulture);
                    break;
                case 8:
                    returnValue = val.ToString("#.########", CultureInfo.InvariantCulture);
                    break;
                case 9:
                    returnValue = val.ToString("#.#########", CultureInfo.InvariantCulture);
                    break;
                // Values outside 1 to 9, including 0, fall back to one decimal place.
                default:
                    returnValue = val.ToString("#.#", CultureInfo.InvariantCulture);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Adds decimals to the string with the nessecary amount of zeroes
        /// </summary>
        /// <param name="str">the string for to which the decimals shoulb be added</param>
        /// <param name="decimals">the desired decimal format</param>
        /// <returns></returns>
        public static string AddDecimals(this string str, int decimals)
        {
            // A null input is passed through so callers can chain the call without checking.
            if (str == null) return null;

            try
            {
                string strValue = str;
                string[] splitted = strValue.Split('.');
                string afterComma;
                int length;

                // A string without a '.' throws here and is returned unchanged by the catch block.
                afterComma = splitted[1];
                length = splitted[1].Length - decimals;

                if (decimals == 0)
                {
                    strValue = splitted[0];
                }
                else
                {
                    if (decimals < splitted[1].Length)
                    {
                        // Truncates the extra digits without rounding; "1.2345" with 2 decimals
                        // becomes "1.23".
                        afterComma = afterComma.Remove(decimals, length);
                    }
                    else
                    {
                        // Pads with zeros up to the requested count; "1.2" with 3 decimals becomes
                        // "1.200".
                        for (int i = 0; i < (decimals - splitted[1].Length); i++)
                        {
                            afterComma = afterComma + "0";
                        }
                    }

                    strValue = splitted[0] + "." + afterComma;
                }
                return strValue;
            }
            catch (Exception)
            {
                return str;
            }
        }

        /// <summary>
        /// Returns the OPC item name of a given parameterViewModel; without a type, the address of the
        /// parameter itself.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string OpcAddress(this ParameterViewModel model, string type = "")
        {
            // Any missing link in the chain yields an empty address instead of throwing.
            if (model == null) return string.Empty;
            if (model.ParentParameterSource == null) return string.Empty;
            if (model.ParentParameterSource.DriveProperties == null) return string.Empty;

            return model.ParentParameterSource.DriveProperties.Address + type + ", Group=" + model.Group + ", Index=" + model.Index;
        }

        /// <summary>
        /// Calculates the length of a given and returns the bounding box
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void GetStringDrawingSize(this string text, out double width, out double height)
        {
            FormattedText formattedText = 
                new FormattedText(
                    text, 
                    CultureInfo.CurrentCulture, 
                    FlowDirection.LeftToRight, 
                    new Typeface("Calibri (Body)"), 
                    14,
                    Brushes.Black);
            // Adds fixed margins of 50 wide and 130 high around the measured text for layout.
            width = formattedText.Width + 50;
            height = formattedText.Height + 130;
        }

        /// <summary>
        /// Calculates the length of a given and returns the bounding box
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void GetStringDrawingSizeRaw(this string text, out double width, out double height)
        {
            FormattedText formattedText =
                new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri (Body)"),
                    14,
                    Brushes.Black);
            width = formattedText.Width;
            height = formattedText.Height;
        }

        /// <summary>
        /// Calculates the length of a given string with line brakes and returns the bounding box
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void GetStringDrawingSizeNewLines(this string text, out double width, out double height)
        {
            // Only '\n' is counted, so a lone '\r' does not add height.
            int newCounter = text.Count(e => e == '\n');
            FormattedText formattedText =
                new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri (Body)"),
                    14,
                    Brushes.Black);
            width = formattedText.Width;
            height = formattedText.Height;
            // Text without line breaks gets 50 extra height; otherwise 30 is added per line break
            // beyond the first.
            if (newCounter <= 0) height = height + 50;
            else height = height + (newCounter - 1) * 30;
        }

        public static string FormatToHex(this ushort value)
        {
            // X4 pads to four uppercase digits, so 255 becomes "0x00FF".
            string hex = string.Format("0x{0:X4}", value);
            return hex;
        }

        public static string FormatToHex(this int value)
        {
            // Negative values show their two's-complement bits, so -1 becomes "0xFFFFFFFF".
            string hex = string.Format("0x{0:X8}", value);
            return hex;
        }
        
        /// <summary>
        /// Formats the value to a hex string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatHex(this object value)
        {
            //Convert
            uint val = Convert.ToUInt32(value);
            // Convert.ToString with base 16 yields lowercase digits with no padding, unlike the X
            // format specifiers used by FormatToHex.
            string temp = Convert.ToString(val, 16);
            
            //Prepend 0 if the digits are not a multiple of four
            int test = temp.Length % 4;
            StringBuilder sb = new StringBuilder();
            sb.Append("0x");
            if (test > 0)
            {
                // Pads the hex digits to a multiple of four so that every separator group holds
                // exactly four digits. Example: "1abcd" (5 digits) gets three zeros to make
                // "0001abcd".
                sb.Append(new string('0', 4 - test));
            }
            sb.Append(temp);

            //Insert seperator
            int numSeperators = ((sb.Length - 3) / 4);
            for (int i = 0; i < numSeperators; i++)
            {
                // Inserts from the right end backwards; the "- i" offsets the dots already added.
                // Example: for "0x0001ABCD" the first dot goes at 10-4 = 6, giving "0x0001.ABCD".
                int insertLength = (sb.Length - (i + 1) * 4) - i;
                sb.Insert(insertLength, ".");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a list of prarameters to a text
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string ConvertToText(this List<ParameterBaseDTO> list)
        {
            string res = String.Empty;
            
            if (list != null)
            {
                // Only ParameterDTO entries are written; other ParameterBaseDTO entries are
                // skipped, and each written entry ends with ';'.
                foreach (ParameterBaseDTO parameter in list)
                {
                    ParameterDTO par = parameter as ParameterDTO;
                    if (par != null)
                    {
                        res += par.ToString() + ";";
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Converts a 32 bit unsigned integer value to the given native datatype
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object ConvertValue(this uint value, ParameterNativeDataType type)
        {
            if (type == ParameterNativeDataType.Int32)
            {
                // Reinterprets the same 32 bits rather than converting numerically, so 0xFFFFFFFF
                // becomes -1.
                byte[] lanByte = new byte[4];
                lanByte = BitConverter.GetBytes(value);
                return BitConverter.ToInt32(lanByte, 0);
            }
            else if (type == ParameterNativeDataType.Int16)
            {
                // Only the first two bytes are read, which are the low 16 bits on a little-endian
                // machine; 0x0001FFFF becomes -1.
                byte[] lanByte = BitConverter.GetBytes(value);
                return BitConverter.ToInt16(lanByte, 0);
            }
            else if (type == ParameterNativeDataType.UInt16)
            {
                byte[] lanByte = BitConverter.GetBytes(value);
                return BitConverter.ToUInt16(lanByte, 0);
            }
            else if (type == ParameterNativeDataType.Float)
            {
                // Reinterprets the raw bits as an IEEE single, so 0x3F800000 becomes 1.0f.
                byte[] lanByte = BitConverter.GetBytes(value);
                return BitConverter.ToSingle(lanByte, 0);
            }
            // Any other type, including UInt32, returns the value unchanged as a boxed uint.
            return value;
        }

        /// <summary>
        /// Converts a given value to a 32 bit unsigned integer for further
        /// serial communication
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static uint ConvertToUInt(this object value, ParameterNativeDataType type)
        {
            // Only doubles are bit-mapped by type; every other input, and a double with an
            // unlisted type, falls through to a plain numeric conversion.
            if (value is double)
            {
                if (type == ParameterNativeDataType.Int32 || type == ParameterNativeDataType.Int16)
                {
                    // Convert.ToInt32 rounds to the nearest even integer and throws on overflow;
                    // the signed bits are then reinterpreted, so -1.0 becomes 0xFFFFFFFF.
                    int signedInt = Convert.ToInt32(value);
                    byte[] lanByte = BitConverter.GetBytes(signedInt);
                    return BitConverter.ToUInt32(lanByte, 0);
                }
                else if (type == ParameterNativeDataType.UInt32 || type == ParameterNativeDataType.UInt16)
                {
                    uint unsignedInt = Convert.ToUInt32(value);
                    byte[] lanByte = BitConverter.GetBytes(unsignedInt);
                    return BitConverter.ToUInt32(lanByte, 0);
                }
                else if (type == ParameterNativeDataType.Float)
                {
                    // Stores the float's bit pattern, not its numeric value, so 1.0 becomes
                    // 0x3F800000.
                    float floatValue = Convert.ToSingle(value);
                    byte[] lanByte = BitConverter.GetBytes(floatValue);
                    return BitConverter.ToUInt32(lanByte, 0);
                }
            }
            // Throws for negative or out-of-range values and for types Convert cannot handle.
            return Convert.ToUInt32(value);
        }


        /// <summary>
        /// Converts a given value to an int array for serial data trasfers
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int[] ConvertToIntArray(this object value)
        {
            int[] newArray = null;
            int pos = 0;

            // A ushort array is widened without sign change; any other input that is not a uint
            // array yields null.
            ushort[] newUShortArray = value as ushort[];
            if (newUShortArray != null)
            {
                newArray = new int[newUShortArray.Length];
                ushort tempValue;
                //Convert data
                for (int i = 0; i < newUShortArray.Length; i++)
                {
                    tempValue = newUShortArray[i];
                    newArray[pos++] = tempValue;
                }
                return newArray;
            }
            
            uint[] tempUIntArray = value as uint[];
            if (tempUIntArray != null)
            {
                newArray = new int[tempUIntArray.Length];
                uint[] newUIntArray = tempUIntArray;
                uint tempValue;
                //Convert data
                for (int i = 0; i < newUIntArray.Length; i++)
                {
                    tempValue = newUIntArray[i];
                    // The cast reinterprets the bits, so values above int.MaxValue become
                    // negative.
                    newArray[pos++] = (int)tempValue;
                }
            }
            return newArray;
        }


        /// <summary>
        /// Converts the given value to an 32 bit integer value with removed 
        /// bits above bit 32.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 ConvertToInt(this uint value)
        {
            // Reinterprets the bits, so 0x80000000 becomes int.MinValue.
            byte[] lanByte = BitConverter.GetBytes(value);
            return BitConverter.ToInt32(lanByte, 0);
        }

        /// <summary>
        /// Converts the given unsigned int to an single valie without removing
        /// any bits inside the value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float ConvertToSingle(this uint value)
        {
            byte[] ary = BitConverter.GetBytes(value);
            float retValue = BitConverter.ToSingle(ary, 0);
            return retValue;
        }

        /// <summary>
        /// Raises an event if the underlying handler has been assigned
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            // A null handler means no subscribers, so the call does nothing.
            if (handler != null)
                handler(sender, args);
        }
    }
}
