/*
 * Reverse half of a WPF value converter generic over value types: ConvertBack returns
 * DependencyProperty.UnsetValue, so bindings write nothing back to their source.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Runtime.CompilerServices;

namespace Core.UserControls
{

    public partial class InvertedEnumToVisibilityConverter<T>: IValueConverter where T : struct
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
		public object ConvertBack(
		  object value,
		  Type targetType,
		  object parameter,
		  System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
	}
}
