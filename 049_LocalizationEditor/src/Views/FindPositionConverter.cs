/*
 * Returns the zero-based position of the first bound value within the sequence bound as the
 * second. It returns -1 if there are not exactly two values, if the second is not enumerable, or
 * if nothing matches.
 */
using System;
using System.Collections;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Threading;
using System.Windows; 
using System.Windows.Controls;
using global::System.Runtime.CompilerServices;

namespace LocalizationEditor.Views;
public class FindPositionConverter : IMultiValueConverter
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
	{
		if (values == null || values.Length != 2) return -1;
		IEnumerable groups = values[1] as IEnumerable;
		if (groups == null)
		{
			return -1;
		}
		int index = 0;
		foreach (var group in groups)
		{
			// Each item's Equals is checked against the sought value; seeking B in [A, B, C]
			// returns 1.
			if (group.Equals(values[0]))
			{
				// A matching group yields its position too, like any other item.
				if (group is CollectionViewGroup)
				{
					return index;
				}
				return index;
			}
			index++;
		}
		return -1;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
	{
		// Only the forward direction is computed.
		return null;
	}
}
