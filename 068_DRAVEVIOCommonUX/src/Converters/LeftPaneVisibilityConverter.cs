/*
 * Returns Visible only when every bound value's ToString matches the first value's, ignoring case
 * under the invariant culture; fewer than two values give Collapsed. When no converter parameter
 * is given, a first value of LeftPaneModeEnum.Locked forces Collapsed before the comparison. Any
 * non-null parameter skips that rule.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRAVEVIO.CommonUX.Controls.LeftPane;

namespace DRAVEVIO.CommonUX.Converters
{
    /// <summary>
    /// Compares values with the first value. If they are the same, the converter returns Visibility.Visible
    /// otherwise, it returns Visibility.Collapsed.
    /// </summary>
    public class LeftPaneVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                return Visibility.Collapsed;
            
            if (parameter == null)
            {
                if(values[0] is LeftPane.LeftPaneModeEnum mode)
                {
                    if(mode == LeftPane.LeftPaneModeEnum.Locked)
                    {
                        return Visibility.Collapsed;
                    }
                }
            }
            // Example: "Home" and "HOME" match and give Visible. A null value in the array throws
            // when ToString is called on it.
            return values.All(s => string.Equals(values[0].ToString(), s.ToString(), StringComparison.InvariantCultureIgnoreCase)) ?
                        Visibility.Visible :
                        Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
