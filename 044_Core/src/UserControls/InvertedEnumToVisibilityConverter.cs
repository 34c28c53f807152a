/*
 * Maps an enum value to Visibility for one-way WPF bindings. It collapses the element when the
 * value equals the converter parameter, given either as a T or as a name that Enum.TryParse
 * accepts.
 */
namespace Core.UserControls
{
    using System;
    using System.Windows.Markup;
    using System.Windows.Data;
    using System.Windows;
    using System.Globalization;

    public partial class InvertedEnumToVisibilityConverter<T> : IValueConverter where T : struct
    {
        /// <summary>
        /// Collapsed when the bound value equals the parameter (an enum value or its name), else Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is T current && parameter != null && (parameter is T expected || Enum.TryParse(parameter.ToString(), out expected)))
            {
                return current.Equals(expected) ? Visibility.Collapsed : Visibility.Visible;
            }

            // A value that is not a T, a null parameter, or an unparsable name all leave the
            // element Visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
