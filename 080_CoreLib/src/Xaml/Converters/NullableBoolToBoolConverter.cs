/*
 * Unwraps a nullable bool for binding, treating null as false; ConvertBack passes the value
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Core.Lib.Xaml.Converters;

/// <summary>
/// Nullable<bool> を bool 値に変換するコンバータクラス。
/// </summary>
public class NullableBoolToBoolConverter : IValueConverter
{
	/// <inheritdoc/>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Null, such as an unset bool?, becomes false.
		return (value != null) ? ((bool?)value).Value : false;
	}

	/// <inheritdoc/>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return value;
	}
}
