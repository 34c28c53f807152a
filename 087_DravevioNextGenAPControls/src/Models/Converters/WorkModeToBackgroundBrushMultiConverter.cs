/*
 * Multi-binding form of the work-mode brush choice, where the first value is the work mode and the
 * second a DiagramHost. Only the online brush falls back to the host, or to a new white brush when
 * there is no host. The disabled and edit brushes come solely from the converter's properties.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    public class WorkModeToBackgroundBrushMultiConverter : IMultiValueConverter
    {
        public Brush OnlineModeBrush { get; set; }
        public Brush EditModeModeBrush { get; set; }
        public Brush DisabledBrush { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are expected; any other count gives null instead of a brush.
            if (values.Count() != 2)
            {
                return null;
            }

            var workMode = values[0];
            var host = values[1] as DiagramHost;

            Brush onlineBrush = OnlineModeBrush ?? (host == null ? new SolidColorBrush(Colors.White) : host.OnlineModeBackgroundBrush);

            bool editTabCanBeUsed = WorkModeConverterHelper.EditTabCanBeUsed(workMode);
            ApWorkMode? desiredWorkMode = workMode as ApWorkMode?;
            bool isDisabled = desiredWorkMode == ApWorkMode.Auto
                || desiredWorkMode == ApWorkMode.Manual;

            if (!editTabCanBeUsed)
            {
                return onlineBrush;
            }

            // When the edit tab is usable, Auto or Manual gives DisabledBrush, which is null if it
            // was never set.
            if (isDisabled)
            {
                return DisabledBrush;
            }

            return EditModeModeBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { value };
        }
    }
}
