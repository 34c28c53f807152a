/*
 * Shows a zero-based data logger index as a one-based, localized label, and treats ushort.MaxValue
 * or input that can't be parsed as no logger.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger.Converters
{
	public class IndexToDataLoggerConverter : UInt16Converter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Display only: text typed into the grid is never converted back.
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			ushort index = ushort.MaxValue;

			if (value == null)
				return Localization.notAvailableText;

			if ( value is ushort )
			{
				index = (ushort)value;
			}
			else if (!ushort.TryParse(value.ToString(), out index))
			{
				index = ushort.MaxValue;
			}

			if (index == ushort.MaxValue)
				return Localization.notAvailableText; 
			// For example, index 2 is shown as logger number 3.
			return String.Format(Localization.dataLoggerNumberBaseFormat, Localization.dataLoggerNumberBaseText, index + 1);
		}
	}
}
