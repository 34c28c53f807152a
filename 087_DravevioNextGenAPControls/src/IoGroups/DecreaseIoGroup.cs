/*
 * Fills a closed four-sided ramp 16 units wide that is taller on its left edge than on its right,
 * using the brush that matches the block's selection state, and sets TextPosition to (0, 9).
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.IoGroups
{
    public class DecreaseIoGroup : BaseIoGroup
    {
        /// <inheritdoc />
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
            // Y grows downward, so these points make the left edge 16 high and the right edge 5.33
            // high above the base line at y = 0.
            var points = new List<Point>
            {
                new Point(0, 0),
                new Point(16.0, 0),
                new Point(16.0, -5.33),
                new Point(0, -16.0)
            };

            // This moves the shape 8 down so the left edge spans point.Y - 8 to point.Y + 8; the
            // Pop below must match this push or later drawing stays offset.
            drawingContext.PushTransform(new TranslateTransform(point.X, point.Y + 8.0));
            var figure = new PathFigure { StartPoint = new Point(0, 0)};
            figure.Segments.Add(new PolyLineSegment(points, true));
            figure.IsClosed = true;

            drawingContext.DrawGeometry(blockIsSelected ? _fillBrushWhenBlockSelected : _fillBrush, null, new PathGeometry(new List<PathFigure> { figure }));

            TextPosition = new Point(0,9);
            drawingContext.Pop();
        }
    }
}
