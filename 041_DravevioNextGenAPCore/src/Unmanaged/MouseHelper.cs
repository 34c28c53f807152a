using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Core.Unmanaged
{
    /// <summary>
    /// Reads the cursor from the system rather than from WPF, whose Mouse.GetPosition is stale
    /// while a drag and drop runs.
    /// </summary>
    public static class MouseHelper
    {
        public static Point GetPosition(Visual relativeTo)
        {
            Win32.GetCursorPos(out var point);
            return relativeTo.PointFromScreen(new Point(point.X, point.Y));
        }
    }
}
