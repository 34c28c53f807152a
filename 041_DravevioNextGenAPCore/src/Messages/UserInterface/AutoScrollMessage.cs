namespace Dravevio.NextGenAP.Core.Messages.UserInterface;

using System.Windows.Controls;

/// <summary>
/// Asks the receiver to scroll the given ScrollViewer one way, for example while an item is dragged
/// near its edge.
/// </summary>
public class AutoScrollMessage
{
    /// <summary>
    /// Enumeration of available scrolling directions
    /// </summary>
    public enum ScrollingDirection
    {
        Left,
        Right,
        Up,
        Down,
        Off
    }

    /// <summary>
    /// The desired scrolling direction
    /// </summary>
    public ScrollingDirection Direction;

    /// <summary>
    /// Scroll viewer associated with scrolling message
    /// </summary>
    public ScrollViewer ScrollViewer;

    /// <summary>
    /// Direction is one of four fixed values, and the viewer is held by reference.
    /// </summary>
    public AutoScrollMessage(ScrollingDirection direction, ScrollViewer scrollViewer)
    {
        this.Direction = direction;
        this.ScrollViewer = scrollViewer;
    }
}
