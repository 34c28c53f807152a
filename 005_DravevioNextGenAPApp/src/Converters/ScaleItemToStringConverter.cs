/*
 * Turns a PrintingScale value into display text by reading its enum member's Description attribute
 * and using that text as a localization key; members without the attribute are returned as the
 * enum value itself.
 */
using System;
using System.Windows.Data;
using Dravevio.NextGenAP.App.ViewModels.Printing;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.App.Converters
{
    class ScaleItemToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Return equivalent names for enum values.

            PrintingScale scale = (PrintingScale)value;

            MemberInfo[] memInfo = scale.GetType().GetMember(scale.ToString());

            // Only the member's own first Description attribute is used.
            var attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Any())
            {
                string attributeKey = ((DescriptionAttribute)attributes[0]).Description;

                return LocalizationManager.Instance[this, attributeKey];
            }
                       
            // Returning the enum lets the binding show its ToString name.
            return value;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Not needed. Need only one conversion way in this logic.
            return value;
        }
    }
}
