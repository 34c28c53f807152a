/*
 * Inverts a bound bool in both directions for XAML bindings; ConvertBack reuses Convert because
 * negation is its own inverse.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Core.Lib.Extensions;

namespace Core.Lib.Xaml.Converters;

/// <summary>
/// bool 値を反転する Converter。
/// </summary>
[ValueConversion(typeof(bool), typeof(bool))]
public class BooleanInvertConverter : System.Windows.Data.IValueConverter
{
	/// <inheritdoc/>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// Null and values whose type fails the IsCastableTo check both yield false, not true.
		return value == null
			? false
			: value.GetType().IsCastableTo(typeof(bool)) ? !(bool)value : false;
	}

	/// <inheritdoc/>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return Convert(value, targetType, parameter, culture);
	}
}
