/*
 * Computes the center and the four edge midpoints of a WPF Rect from its Left, Top, Width and
 * Height.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Core.Models
{
    public static class RectExtensions
    {
        public static Point GetCenter(this Rect rect)
        {
            // For rect (10,20,40,60) the center is (30,50); each edge variant keeps one of these
            // coordinates and takes the other from its edge.
            return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        }

        public static Point GetTopCenter(this Rect rect)
        {
            return new Point(rect.Left + rect.Width / 2, rect.Top);
        }

        public static Point GetBottomCenter(this Rect rect)
        {
            return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height);
        }

        public static Point GetLeftCenter(this Rect rect)
        {
            return new Point(rect.Left, rect.Top + rect.Height / 2);
        }

        public static Point GetRightCenter(this Rect rect)
        {
            return new Point(rect.Left + rect.Width, rect.Top + rect.Height / 2);
        }
    }
}
