using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.Lib.Xaml.Converters;

/// <summary>
/// bool 値を Visibility 値に変換するコンバータクラス。
/// </summary>
public class BooleanToVisibilityConverter : IValueConverter
{
	/// <inheritdoc/>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		if (value is bool)
		{
			return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
		}

		// Non-bool values pass through unconverted, so a null stays null rather than collapsing
		// the element.
		return value;
	}

	/// <inheritdoc/>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// OneWay Binding なので ConvertBack は実装しない
		return value;
	}
}
