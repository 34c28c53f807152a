using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Line thickness of a connector: 3 on the default line, else 1 (as the controls draw their
    /// own default lines).
    /// </summary>
    public class ControlPinActivityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isDefault && isDefault ? 3.0 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Line colour of a pin or connector: the path highlight colour (aqua, the settings' default)
    /// when connected to the selected path, else black.
    /// </summary>
    public class ControlPinColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isConnected && isConnected ? Brushes.Aqua : Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A drive's unsigned parameter value as the Int32 a selection index takes; with BitToTake
    /// (0..32) set, the value of that bit alone (0 or 1). A value that is no number is not set.
    /// </summary>
    public class Uint32ToInt32Converter : IValueConverter
    {
        public int BitToTake { get; set; } = -1;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long number;
            try
            {
                number = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }

            if (BitToTake >= 0)
            {
                return (int)((number >> BitToTake) & 1);
            }

            return unchecked((int)(uint)number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
