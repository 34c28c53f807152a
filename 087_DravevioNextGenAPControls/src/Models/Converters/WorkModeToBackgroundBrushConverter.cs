/*
 * Picks a background brush for a work-mode value in a single WPF binding. Each brush comes from
 * its own property when set, otherwise from a DiagramHost passed as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    public class WorkModeToBackgroundBrushConverter : IValueConverter
    {
        public Brush OnlineModeBrush { get; set; }
        public Brush EditModeBrush { get; set; }

        public Brush DisabledBrush { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is optional; when it is not a DiagramHost, only the brushes set on the
            // converter can be used.
            var host = parameter as DiagramHost;

            Brush onlineBrush = OnlineModeBrush ?? host?.OnlineModeBackgroundBrush;
            Brush editBrush = EditModeBrush ?? host?.EditModeBackgroundBrush;
            Brush disabledBrush = DisabledBrush ?? host?.DisabledBrush;

            bool editTabCanBeUsed = WorkModeConverterHelper.EditTabCanBeUsed(value);
            ApWorkMode? workMode = value as ApWorkMode?;
            // Manual and Auto count as disabled, but this only matters when the edit tab can be
            // used.
            bool isDisabled = workMode == ApWorkMode.Manual || workMode == ApWorkMode.Auto;

            Brush brush;
            if (editTabCanBeUsed)
            {
                brush = isDisabled ? disabledBrush : editBrush;
            }
            else
            {
                brush = onlineBrush;
            }

            // White is the fallback when neither the property nor the host supplies the chosen
            // brush.
            return brush ?? Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
