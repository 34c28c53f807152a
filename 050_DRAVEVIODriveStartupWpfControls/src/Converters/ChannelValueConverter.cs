/*
 * Formats channel objects as display text for bindings and passes any other value, including null,
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.WpfControls.Converters
{
	public class ChannelValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			IChannelInfo channelInfo = value as IChannelInfo;
			object result;
			if (channelInfo == null)
			{
				result = value;
			}
			else
			{
				// The channel's name and board type are supplied as the format arguments, in that
				// order.
				result = string.Format("#Lang_ChannelInfoFormatter", new object[]
				{
					channelInfo.Name,
					channelInfo.BoardType
				});
			}
			return result;
		}

		/// <summary>
		/// Yields null for every input, so this converter offers no reverse conversion.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
