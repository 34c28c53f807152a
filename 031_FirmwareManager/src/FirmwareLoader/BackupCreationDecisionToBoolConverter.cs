/*
 * Maps a BackupCreationDecision to a bool for UI binding and back: any decision other than
 * DoNotCreate reads as true, and true writes back as Create.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace FirmwareManager.FirmwareLoader
{
	/// <summary>
	/// Converter for updating UI based on <see cref="BackupCreationDecision"/> property.
	/// </summary>
	public class BackupCreationDecisionToBoolConverter : IValueConverter
	{
		#region IValueConverter Methods

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null or a value of another type yields false, so the bound control shows unchecked
			// instead of failing.
			if (!(value is BackupCreationDecision decision))
			{
				return false;
			}

			return decision != BackupCreationDecision.DoNotCreate;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is bool shouldCreateBackup))
			{
				return BackupCreationDecision.DoNotCreate;
			}

			if (shouldCreateBackup)
			{
				return BackupCreationDecision.Create;
			}

			return BackupCreationDecision.DoNotCreate;
		}

		#endregion
	}
}
