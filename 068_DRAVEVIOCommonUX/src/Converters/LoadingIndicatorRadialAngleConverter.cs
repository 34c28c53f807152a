using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    /// <summary>
    /// Multi value converter that recieves three values. The size of the completion circle,
    /// the percentage of the circle that has been filled and the size of the ellipse itself.
    /// 
    /// The converter returns the point on the circle at which the line joining the centre of the circle
    /// and the desired point makes an angle of initialAngle with the x-axis.
    /// </summary>
    public class LoadingIndicatorRadialAngleConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] and values[2] must be doubles and values[1] an int, or the casts throw.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double size = (double)values[0];
            int percentComplete = (int)values[1];
            double ellipseSize = (double)values[2];
            
            // Default value -90 for pointing to the top of the circle
            double initialAngle = (360f * (percentComplete / 100f) - 90) % 360;

            // x coordinate is the centre of the circle plus the distance from the centre to the
            // ellipse times the cosine of the given angle
            double x = ellipseSize / 2 + (size - ellipseSize) / 2 + ((size - ellipseSize) / 2) * Math.Cos((Math.PI / 180) * initialAngle);

            // y coordinate is the centre of the circle plus the distance from the centre to the
            // ellipse times the sine of the given angle
            double y = ellipseSize / 2 + (size - ellipseSize) / 2 + ((size - ellipseSize) / 2) * Math.Sin((Math.PI / 180) * initialAngle);
            
            return new Point(x, y);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
