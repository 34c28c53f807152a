/*
 * Outlines two geometries with the brush that matches the block's selection state, drawing the
 * outer one with a 3-unit pen and the inner one with a 1-unit pen, and sets the label position to
 * (0, 9.25).
 */
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.IoGroups
{
    public class TimeIoGroup : BaseIoGroup
    {
        /// <inheritdoc />
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point,
            bool blockIsSelected)
        {
            var outerGeometry = Geometry.Parse("Outer");
            var internalGeometry = Geometry.Parse("Internal");

            var translatedPoint = point.Translate(0.0, -16.5);
            // The vertical offset is the translated point's Y plus 8.25; this transform is popped
            // before TextPosition is set.
            drawingContext.PushTransform(new TranslateTransform(translatedPoint.X, translatedPoint.Y + 8.25));
            drawingContext.DrawGeometry(null, new Pen(blockIsSelected ? _fillBrushWhenBlockSelected : _fillBrush, 3.0), outerGeometry);
            drawingContext.DrawGeometry(null, new Pen(blockIsSelected ? _fillBrushWhenBlockSelected : _fillBrush, 1.0), internalGeometry);
            drawingContext.Pop();

            TextPosition = new Point(0, 9.25);
        }
    }
}
