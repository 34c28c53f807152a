using System;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    /// <summary>
    /// Class for common properties like decoder, format and canonic type.
    /// </summary>
    public class AddressFormattingProperties
    {
        /// <summary>
        /// canonical OPC data type
        /// </summary>
        public virtual Type CanonicalType { get; set; }

        /// <summary>
        /// Decoder for the display format. Should never be a null.
        /// </summary>
        public virtual IDisplayFormatDecoder Decoder { get; set; }

        /// <summary>
        /// drive display format of value, mainly needed for decimal or fixed point numbers.
        /// </summary>
        public virtual int DisplayFormat { get; set; }
    }

}
