/*
 * Grows a Size by adding fixed amounts rather than multiplying: (10,20) grown by (2,3) gives
 * (12,23), and a negative result makes the Size constructor throw.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Core.Models
{
    public static class SizeExtensions
    {
        public static Size Scale(this Size size, double widthIncrease, double heightIncrease)
        {
            return new Size(size.Width + widthIncrease, size.Height + heightIncrease);
        }
    }
}
