/*
 * Turns a board into display text for a property grid. It uses the board's channel name when the
 * board has a channel, then the board identifier of the data logger settings view model being
 * edited, and otherwise the localized not-available text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Datalogger;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using Board = DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.Board;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger.Converters
{
	public class BoardToBoardIdentyfierConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var board = value as Board;
			if (board?.Channel != null)
				return board.Channel.Name;
			// Non-board values also reach this point, because the as-cast yields null for them.
			IDataLoggerSettingsViewModel instance;
			if (context != null)
				instance = context.Instance as IDataLoggerSettingsViewModel;
			else
				instance = null;
			if (instance != null)
				return instance.BoardIdentifier;

			return Localization.notAvailableText;
		}
	}
}
