/*
 * Declares three IO group types based on BaseIoGroup. Each overrides RenderIoGroupFigure with an
 * empty body, so drawing one of these groups adds nothing to the drawing context, whatever the
 * point or selection state passed in.
 */
using Dravevio.NextGenAP.Controls.IoGroups;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.IOGroups
{
    public class HistoryIoGroup : BaseIoGroup
    {
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
        }

    }

    public class ResetTimerIoGroup : BaseIoGroup
    {
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
        }
    }

    public class StartTimerIoGroup : BaseIoGroup
    {
        public override void RenderIoGroupFigure(DrawingContext drawingContext, Point point, bool blockIsSelected)
        {
        }
    }
}
