/*
 * Builds tooltip text for a bound IOParameter from localized format strings. The text holds the
 * source parameter's value as a name, the Id when one is set, and the first connector pin.
 * Conversion runs one way only.
 */
using System;
using DCS880_Assistant.Properties;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DCS880_Assistant.Converters
{
    class IOParameterPinConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var i = default(DCS880_Assistant.ViewModel.IOParameter);
            var name = default(string);

            if (value == null)
            {
                return string.Empty;
            }

            i = (DCS880_Assistant.ViewModel.IOParameter)value;

            // The format needs ConnectorPins[0], so a parameter with no pins gets empty text. A
            // value of any other type throws at the cast above.
            if (!i.ConnectorPins.Any())
            {
                return string.Empty;
            }

            name = i.SourceParameter.Value;

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Resources.SR.Get("CONVERTER_TOOLTIP_PIN_UNNAMED");
            }

            // With an Id, the format gets three arguments. The other format gets only the name and
            // the pin.
            if (i.Id != null) return string.Format(Resources.SR.Get("CONVERTER_TOOLTIP_PIN"), name, i.Id, i.ConnectorPins[0]);
            else return string.Format(Resources.SR.Get("CONVERTER_TOOLTIP_PIN_NG"), name, i.ConnectorPins[0]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
