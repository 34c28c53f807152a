/*
 * WPF value converter that shows a fault code text only while the active drive reports a fault or
 * a warning, and otherwise gives an empty string; converting back is not supported.
 */
using Core.Utils;
using System;
using System.Windows.Data;

namespace Core.Modules.DriveNavigation.Converters
{
    public class FaultCodeTextConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text;
            string result = "";
            // Null input gives an empty string, as does a missing localization service.
            if (value == null)
            {
                return string.Empty;
            }

            text = (string)value;

            if (InstanceContainer.Localization == null)
            {
                return string.Empty;
            }

            // This code is hidden rather than shown, even while the drive is in fault.
            if (text == "iActiveCircuitBreakerUnknown")
            {
                return string.Empty;
            }

            // With no active drive, or one with neither flag true, result stays empty; a fault and
            // a warning both pass the text through unchanged.
            if (InstanceContainer.ActiveDriveService.ActiveDrive != null)
            {
                if (InstanceContainer.ActiveDriveService.ActiveDrive.IsFault == true)
                {
                    result = text;
                }
                else if (InstanceContainer.ActiveDriveService.ActiveDrive.IsWarning == true)
                {
                    result = text;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion Public Methods
    }
}
