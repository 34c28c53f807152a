/*
 * Negates boolean binding values in both directions. Convert returns false for null or for a value
 * whose type fails the IsCastableTo check, and the negated boolean otherwise. ConvertBack negates
 * booleans and passes other values through unchanged.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Core.Lib.Extensions;

namespace FirmwareManager.Common.Converters
{
    public class InvertBooleanConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields false, the same result a true input gives.
            if (value == null)
            {
                return false;
            }

            if (!value.GetType().IsCastableTo(typeof(bool)))
            {
                return false;
            }

            return !(bool)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boolean value is inverted again, so two-way bindings round-trip.
            return value is bool ? !(bool)value : value;
        }
    }
}
