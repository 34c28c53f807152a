/*
 * Maps bool to Visibility, using Hidden rather than Collapsed for false so the element keeps its
 * layout space; ConvertBack maps only Visible back to true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.Lib.Xaml.Converters;

/// <summary>
/// bool 値を Visibility に変換する変換クラス。
/// </summary>
public class BooleanToVisibilityHiddenConverter : IValueConverter
{
	/// <inheritdoc/>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Any non-bool input, including null, yields Hidden.
		return (value is bool) ?
			((bool)value ? Visibility.Visible : Visibility.Hidden) :
			Visibility.Hidden;
	}

	/// <inheritdoc/>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return (value is Visibility) ? ((Visibility)value == Visibility.Visible) : false;
	}
}
