/*
 * Turns a raw integer display format code into DisplayFormatEnum. When the code matches no
 * declared member, it writes a debug log entry and substitutes Unknown.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    public class DisplayFormatEnumResolver : IDisplayFormatEnumResolver
    {
        private readonly IDSLoggerManager _loggerManager;
        public DisplayFormatEnumResolver(IDSLoggerManager loggerManager)
        {
            this._loggerManager = loggerManager;
        }

        public DisplayFormatEnum Resolve(int displayFormatValue)
        {
            string errorMessage;
            // IsDefined accepts only a value equal to a declared member, so any other integer
            // resolves to Unknown rather than an unnamed enum value.
            if (Enum.IsDefined(typeof(DisplayFormatEnum), displayFormatValue))
            {
                return (DisplayFormatEnum)displayFormatValue;
            }
            else
            {
                errorMessage = String.Format(@"Invalid display format enum value. Setting DisplayFormatEnum to {0} instead of {1}", DisplayFormatEnum.Unknown, displayFormatValue);
            }
            _loggerManager.DebugLog(errorMessage);

            return DisplayFormatEnum.Unknown;
        }
    }
}
