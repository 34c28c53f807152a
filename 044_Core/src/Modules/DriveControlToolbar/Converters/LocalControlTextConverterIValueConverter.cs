/*
 * Converts a boolean lock flag into localized button text for a one-way WPF binding. True gives
 * the stop-local label and false the start-local label. The shared localization provider is read
 * from InstanceContainer on every call.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Core.Lib.Localization;
using Core.Utils;

namespace Core.Modules.DriveControlToolbar.Converters
{
    public class LocalControlTextConverterIValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            var locked = (bool)value;

            var l10NManager = InstanceContainer.Localization;

            // If the provider is not yet available, the converter returns empty text.
            if (l10NManager == null)
                return string.Empty;

            return locked
                ? l10NManager.GetTranslation(this, "Text_Global_Msg_Btn.IDC_BTN_API_STOP_LOCAL")
                : l10NManager.GetTranslation(this, "Text_Global_Msg_Btn.IDC_BTN_API_START_LOCAL");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
