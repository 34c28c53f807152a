using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    /// <summary>
    /// haelper class for the diagram host
    /// </summary>
    public static class HostHelper
    {

        /// <summary>
        /// determines whether mouse is moved outside or not
        /// </summary>
        /// <param name="screenMousePoint"></param>
        /// <param name="searchAreaMargin"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsInsideSearchArea(Point screenMousePoint, double searchAreaMargin, BaseElement element)
        {
            Point topLeftBlockPosition = new Point(element.X - searchAreaMargin, element.Y - searchAreaMargin);
            // The margin is added on every side, so width and height grow by twice the margin.
            // With X=100, Y=50, width 40 and margin 10, the area spans 90 to 150 horizontally and
            // 40 to 110 vertically.
            Rect sizeRect = new Rect(topLeftBlockPosition, new Size(element.DesiredSize.Width + (searchAreaMargin * 2), element.DesiredSize.Height + (searchAreaMargin * 2)));

            // The element's X and Y are compared directly with a screen point, so the test only
            // holds when both use the same coordinate space.
            return screenMousePoint.IsInsideRect(sizeRect, 0);
        }

        /// <summary>
        /// z indexes for blocks, links, labels
        /// </summary>
        public enum ZIndexes
        {
            /// <summary>
            /// z index for links
            /// </summary>
            Connections,

            /// <summary>
            /// z index for blocks
            /// </summary>
            Blocks,

            /// <summary>
            /// z index for labels
            /// </summary>
            Labels,

            /// <summary>
            /// z index for content holding
            /// </summary>
            OpenedLabels = int.MaxValue,

            /// <summary>
            /// z index for textboxes
            /// </summary>
            AddressOrValueTextbox = int.MaxValue
        }
    }
}
