/*
 * Converts a boolean inversion flag into localized running-direction text for a one-way WPF
 * binding. True gives the reverse label and false the forward label. The localization provider is
 * looked up on each call.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Core.Lib.Localization;
using Core.Utils;

namespace Core.Modules.DriveControlToolbar.Converters
{
    public class RunningDirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value shows as empty text.
            if (value == null) return string.Empty;

            var inverted = (bool)value;

            LocalizationProvider l10NManager = InstanceContainer.Localization;

            // Empty text is also returned while no localization provider exists.
            if (l10NManager == null) return string.Empty;

            return inverted
                ? l10NManager.GetTranslation(this, "Text_Global_Msg_Btn.IDC_BTN_API_RUN_REVERSE")
                : l10NManager.GetTranslation(this, "Text_Global_Msg_Btn.IDC_BTN_API_RUN_FORWARD");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
