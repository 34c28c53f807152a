namespace Core.UserControls
{
    using System;
    using System.Windows.Markup;
    using System.Windows.Data;
    using System.Windows;
    using System.Globalization;

    public partial class EnumToVisibilityConverter<T> : IValueConverter where T : struct
    {
        /// <summary>
        /// Conversion back to an enum is not supported; UnsetValue leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
