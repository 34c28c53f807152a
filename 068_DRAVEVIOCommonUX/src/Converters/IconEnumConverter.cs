using DRAVEVIO.CommonUX.Controls;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    /// <summary>
    /// Concatenates the provided IconName and IconSize strings to form a resource key name, then
    /// attempts to locate the resource by the formed key name within a provided FrameworkElement.
    /// If the resource is not found then UnsetValue is returned.
    /// </summary>
    public class IconEnumConverter : IMultiValueConverter
    {
        /// <summary>
        /// Picks inputs by type rather than position, so the order of bindings does not matter; the
        /// first match of each type wins.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object retValue = DependencyProperty.UnsetValue;

            var element = values.OfType<FrameworkElement>().FirstOrDefault();
            var iconType = values.OfType<Generated.Icons.IconType?>().FirstOrDefault();
            var iconSize = (int)values.OfType<ElementSize>().FirstOrDefault();
            // A missing size casts to 0 and a missing icon type has no value; either leaves
            // UnsetValue. Example: type Close with size 16 forms key "Close_16".
            if (iconType.HasValue && iconSize > 0)
            {
                string key = string.Format("{0}_{1}", iconType.ToString(), iconSize);
                if (element != null && !string.IsNullOrEmpty(key))
                {
                    // A missing resource returns UnsetValue rather than null.
                    retValue = element.TryFindResource(key) ?? DependencyProperty.UnsetValue;
                }
            }
            return retValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Enumerable.Repeat<object>(DependencyProperty.UnsetValue, targetTypes.Length).ToArray();
        }
    }
}
