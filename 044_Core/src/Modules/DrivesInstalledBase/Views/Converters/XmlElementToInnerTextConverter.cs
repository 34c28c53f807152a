/*
 * Shows the text content of a bound XmlElement. Any other value, including null, passes through
 * unchanged, and converting back returns the value as given.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Xml;

namespace Core.Modules.DrivesInstalledBase.Views.Converters
{
    /// <summary>
	/// This converter is used to pull out the InnerText of a XmlElement.
	/// </summary>
	public class XmlElementToInnerTextConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The result is the concatenated text of the element and all its descendants, with
            // markup removed.
            if (value is XmlElement xmlElement)
                return (object)xmlElement.InnerText;
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
