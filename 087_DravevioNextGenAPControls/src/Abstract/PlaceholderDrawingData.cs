using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// How an input placeholder is drawn on a block outline: where it starts, its segments and
    /// its border brush.
    /// </summary>
    public class PlaceholderDrawingData
    {
        public PlaceholderDrawingData()
        {
        }

        public PlaceholderDrawingData(BlockIoPlaceholder placeholder, Point startingPoint)
        {
            Placeholder = placeholder;
            StartingPoint = startingPoint;
            BorderBrush = placeholder.IoElement?.BorderBrush;
        }

        public BlockIoPlaceholder Placeholder { get; }

        public Point StartingPoint { get; set; }

        public PathSegmentCollection PathSegments { get; set; } = new PathSegmentCollection();

        public Brush BorderBrush { get; set; }
    }
}
