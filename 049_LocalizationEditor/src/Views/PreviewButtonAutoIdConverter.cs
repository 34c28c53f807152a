/*
 * Binding converter that turns a string into a preview auto-id by prepending the AutoIdPrefix
 * resource; any non-string value, including null, yields an empty string.
 */
namespace LocalizationEditor.Views
{
	using System;
	using System.Globalization;
	using System.Windows.Data;

	public class PreviewButtonAutoIdConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                return LocalizationEditor.Properties.Resources.AutoIdPrefix + value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the value unchanged, prefix included.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
