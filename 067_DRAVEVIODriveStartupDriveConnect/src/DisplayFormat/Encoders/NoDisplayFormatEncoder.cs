/*
 * Parses a string into the display unit's data type through StringUtils.CovertTo, and throws
 * ArgumentNullException when no display unit is given.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using Core.Lib.Utils;
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Encoders
{
    public class NoDisplayFormatEncoder : IDisplayFormatEncoder
    {
        public object Encode(DisplayUnit displayUnit, string value)
        {
            if (displayUnit is null)
            {
                throw new ArgumentNullException(nameof(displayUnit));
            }

            return StringUtils.CovertTo(displayUnit.DataType, value);
        }
    }
}
