using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace Core.Modules.DrivesInstalledBase.Views.Converters
{
	/// <summary>
	/// This converter is used force when a bool is true
	/// the visibility be hidden.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	public class InvertBooleanToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// True gives Hidden, not Collapsed, so the item still takes its layout space; false
			// gives Visible.
			if (value is bool valueAsBool)
				return valueAsBool ? Visibility.Hidden : Visibility.Visible;
			// Non-bool input, including null, is returned as-is.
			return value;
		}

		/// <summary>
		/// Returns the value unchanged; it does not map a Visibility back to a bool.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
