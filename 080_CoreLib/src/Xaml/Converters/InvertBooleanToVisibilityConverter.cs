using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.Lib.Xaml.Converters;

/// <summary>
/// bool 値を反転して Visibility 値に変換するコンバータクラス。
/// </summary>
public class InvertBooleanToVisibilityConverter : IValueConverter
{
	/// <inheritdoc/>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		if (value is bool)
		{
			return ((bool)value) ? Visibility.Collapsed : Visibility.Visible;
		}

		// Non-bool values pass through unconverted, so the element's visibility follows whatever
		// the binding supplies.
		return value;
	}

	/// <inheritdoc/>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// OneWay Binding なので ConvertBack は実装しない
		return value;
	}
}
