namespace Core.UserControls
{
    using System;
    using System.Windows.Markup;
    using System.Windows.Data;
    using System.Windows;
    using System.Globalization;

    public partial class EnumToVisibilityConverter<T> : IValueConverter where T : struct
    {
        private readonly bool visibleWhenEqual;
        private readonly Visibility notVisible;

        public EnumToVisibilityConverter() : this(true, false)
        {
        }

        /// <summary>
        /// visibleWhenEqual false turns the mapping round; hidden keeps the layout space of what is
        /// not shown (Hidden rather than Collapsed).
        /// </summary>
        protected EnumToVisibilityConverter(bool visibleWhenEqual, bool hidden)
        {
            this.visibleWhenEqual = visibleWhenEqual;
            notVisible = hidden ? Visibility.Hidden : Visibility.Collapsed;
        }

        /// <summary>
        /// Visible when the bound value equals the parameter (an enum value or its name), else not
        /// visible; the other way round when so constructed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool equal = value is T current && parameter != null && (parameter is T expected || Enum.TryParse(parameter.ToString(), out expected)) && current.Equals(expected);
            return equal == visibleWhenEqual ? Visibility.Visible : notVisible;
        }

        /// <summary>
        /// Conversion back to an enum is not supported; UnsetValue leaves the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
