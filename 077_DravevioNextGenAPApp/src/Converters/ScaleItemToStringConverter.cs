/*
 * Displays a PrintingScale member as localized text: the member's Description attribute supplies a
 * localization key that is looked up, and members without that attribute are returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.App.Converters
{
    class ScaleItemToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var scale = (PrintingScale)value;
            // GetMember looks up the field by the enum name; a value that matches no single named
            // member has a numeric ToString, yields an empty array, and [0] throws.
            var fi = scale.GetType().GetMember(scale.ToString())[0];
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Any()) 
            {
                string unitName = attributes[0].Description;
                return LocalizationManager.Instance[this, unitName];
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
