/*
 * Draws no figure and leaves TextPosition unchanged, for an IO group that only shows its name.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.IoGroups
{
    public class FreeIoGroup : BaseIoGroup
    {
        /// <inheritdoc />
        public override void RenderIoGroupFigure(System.Windows.Media.DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
            // Nothing to draw.
        }
    }
}
