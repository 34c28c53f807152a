/*
 * Fills a closed four-sided ramp 16 units wide that is taller on its right edge than on its left,
 * which mirrors the decrease figure, and sets TextPosition to (0, 9).
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.IoGroups
{
    public class IncreaseIoGroup : BaseIoGroup
    {
        /// <inheritdoc />
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
            // The left edge is 5.33 high and the right edge 16 high above the base line at y = 0,
            // with y growing downward.
            var points = new List<Point>
            {
                new Point(0, 0),
                new Point(16.0, 0),
                new Point(16.0, -16.0),
                new Point(0, -5.33)
            };

            // The 8-unit downward shift makes the right edge span point.Y - 8 to point.Y + 8; Pop
            // must undo it.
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
