using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    /// <summary>
    /// Internal contract for drawing block input and output placeholders. DrawInputPlaceholder adds
    /// segments to a figure the caller already holds, while DrawBlockIoElement takes the figure by
    /// ref so an implementation may replace it.
    /// </summary>
    interface IBlockIoPlaceholderDrawing
    {
        /// <summary>
        /// Draws the block input placeholder.
        /// </summary>
        /// <param name="figure">The <see cref="PathFigure"/> to create.</param>
        /// <param name="point">The element anchor point.</param>
        void DrawInputPlaceholder(PathFigure figure, Point point);

        /// <summary>
        /// Gets the drawing data for the input placeholder.
        /// </summary>
        /// <param name="point">The element anchor point.</param>
        PlaceholderDrawingData GetInputPlaceholderDrawingData(Point point);

        /// <summary>
        /// Draws block input/output elements
        /// </summary>
        /// <param name="figure">The <see cref="PathFigure"/> to create.</param>
        void DrawBlockIoElement(ref PathFigure figure);
    }
}
