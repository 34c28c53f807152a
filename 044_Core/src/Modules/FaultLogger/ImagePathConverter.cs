/*
 * Maps a status label, given as any object, to a bitmap image packed in the Core assembly's
 * Resources folder, for use in WPF bindings. Convert compares the value's string form against six
 * fixed labels, builds a pack URI for the matching image and decodes it with BitmapFrame.Create.
 * ConvertBack passes the value through.
 */
namespace Core.Modules.FaultLogger
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    public class ImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is exact and case-sensitive, so a label with different casing or extra
            // spaces falls through to the empty result.
            var valu = value.ToString();

            if (valu == "Information")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_Info.png", UriKind.RelativeOrAbsolute));
            }
            else if (valu == "Warning")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_War.png", UriKind.RelativeOrAbsolute));
            }
            else if (valu == "Error")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_Err.png", UriKind.RelativeOrAbsolute));
            }
            else if (valu == "Hardware Fault / Could not reset fault (Temporary)")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_HW11.png", UriKind.RelativeOrAbsolute));
            }
            else if (valu == "Hardware Fault / Could not reset fault (Permanent)")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_HW01.png", UriKind.RelativeOrAbsolute));
            }
            else if (valu == "Hardware Fault / Reset active fault")
            {
                return BitmapFrame.Create(new Uri(@"pack://application:,,,/Core;component/Resources/Fault_Logger_HW00.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                // Unknown text yields an empty string rather than an image, and no BitmapFrame is
                // created.
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Returns the value unchanged; an image is not mapped back to its label.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
