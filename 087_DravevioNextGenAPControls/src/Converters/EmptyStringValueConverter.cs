/*
 * Lets a WPF binding show placeholder text in place of a null or whitespace value, and turns that
 * placeholder back into an empty string when the value is written back. The placeholder is the
 * converter parameter's text if one is given, otherwise a localized default read once per instance
 * in the constructor.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Converters
{
    using System.Runtime.CompilerServices;

    internal class EmptyStringValueConverter : IValueConverter
    {

        private object _displayDefault;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null parameter overrides the localized default.
            var result = parameter == null ? this._displayDefault : parameter.ToString();
            if ((value == null) || EmptyStringValueConverter.IsNullOrWhiteSpace(value.ToString()))
            {
                return result;
            }

            return value;

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var param = parameter == null ? this._displayDefault : parameter.ToString();
                var val = param as string;
                // For example, with parameter "none", input "none" returns an empty string to the
                // source; any other text passes through unchanged.
                if (value.ToString() == val)
                {
                    return string.Empty;
                }
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmptyStringValueConverter()
        {
            this._displayDefault = Dravevio.NextGenAP.Localization.Localization.GetString("CommonText_Null");
        }

       internal  static bool IsNullOrWhiteSpace(object value)
        {
            // The cast throws for a non-string object, so callers pass the result of ToString().
            return string.IsNullOrWhiteSpace((string)value);
        }

    }
}
