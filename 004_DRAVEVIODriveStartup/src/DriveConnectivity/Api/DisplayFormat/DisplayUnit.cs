/*
 * Pairs a CLR data type with a display format and an optional free-text description, so a value's
 * type and presentation travel together.
 */
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    public class DisplayUnit : ICloneable
    {
        public DisplayUnit()
        {
        }

        public DisplayUnit(Type type, DisplayFormatEnum displayFormat)
        {
            DataType = type;
            DisplayFormat = displayFormat;
        }

        public virtual Type DataType { get; set; }

        public virtual DisplayFormatEnum DisplayFormat { get; set; }

        public virtual string DisplayFormatDescription { get; set; }

        /// <summary>
        /// Copies all three properties into a new instance; the Type object itself is shared, not
        /// duplicated.
        /// </summary>
        public virtual object Clone()
        {
            return new DisplayUnit
            {
                DataType = DataType,
                DisplayFormat = DisplayFormat,
                DisplayFormatDescription = DisplayFormatDescription,
            };
        }
    }
}
