/*
 * Reads a DeviceInfo as a value. It gives null for missing or unavailable info, and the UInt32
 * value when there is no string data. For the three string formats it gives the string, and for
 * any other format an empty string.
 */
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    public class GarrotroDeviceInfoReader : IGarrotroDeviceInfoReader
    {
        /// <inheritdoc />
        public object ReadValue(DeviceInfo info)
        {
            if (info == null)
                return null;

            if (!info.InformationAvailable)
                return null;

            var data = info.GetDataAsString();
            if (data == null)
                return info.GetDataAsUInt32();

            var type = (BaseClass.ACSX80DisplayFormatEnum)info.Type;
            if (type == BaseClass.ACSX80DisplayFormatEnum.StringASCII ||
                type == BaseClass.ACSX80DisplayFormatEnum.StringUTF8 ||
                type == BaseClass.ACSX80DisplayFormatEnum.ShortStringUTF8)
            {
                // Trailing NUL padding is removed, so "ABC\0\0" becomes "ABC".
                return data.TrimEnd('\0');
            }

            return string.Empty;
        }
    }
}
