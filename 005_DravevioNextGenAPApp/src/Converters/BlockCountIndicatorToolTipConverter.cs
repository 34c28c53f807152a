using System;
using System.Globalization;
using System.Windows.Data;
using Dravevio.Tools.Common.Localization;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Creates the tooltip text for the block count indicator.
    /// It shows the number of selected and all blocks within the given group.
    /// </summary>
    public class BlockCountIndicatorToolTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The values array is passed as the format arguments, so binding order fixes
            // placeholders: {0} takes the first binding, {1} the second.
            return string.Format(LocalizationManager.Instance[this, "BlockCountIndicatorToolTip"], values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
