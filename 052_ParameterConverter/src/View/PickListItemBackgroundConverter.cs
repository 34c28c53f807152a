using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using ParameterConverter.Model;

namespace ParameterConverter.View
{
    /// <summary>
    /// Maps a LogInfo's Status to the row background in the conversion result list.
    /// </summary>
    public class PickListItemBackgroundConverter : IValueConverter
    {
        /// <summary>
        /// converter to get background color of the parameter fields to the listbox
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Brush targets are accepted, so binding this to any other property type throws.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The targetType must be a Brush object");
            }

            // The bound value must be a LogInfo. Any other type throws InvalidCastException here,
            // and null throws when Status is read.
            LogInfo pInfo = (LogInfo)value;
            Brush brush = Brushes.Transparent;

            // A null, empty or unknown status stays transparent. Matching is case-sensitive, so
            // "failed" is not coloured red.
            if (!string.IsNullOrEmpty(pInfo.Status))
            {
                switch (pInfo.Status)
                {
                    case "Failed"://Parameter is not converted.
                        brush = Brushes.Red;
                        break;
                    case "Warning"://Check the value of parameter in a drive under commissioning before the download.
                        brush = Brushes.Yellow;
                        break;
                    case "Altered"://multiple destination parameters mapped to single source parameter
                        brush = Brushes.LightBlue;
                        break;
                    default:
                        brush = Brushes.Transparent;
                        break;
                }
            }
            return brush;
        }

        /// <summary>
        /// Converting back is not supported; returns UnsetValue.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
