namespace Dravevio.NextGenAP.Core.Messages.UserInterface;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// Asks which element lies under the mouse in the ItemsControl. DraggingStartingPoint records where
/// the press happened.
/// </summary>
public class FetchDraggedElementMessage : BaseDriveConnectionMessage
{
    public FetchDraggedElementMessage(int channel, int driveNode, ItemsControl itemsControl, MouseEventArgs mouseEventArgs, Point draggingStartingPoint) : base(channel, driveNode)
    {
        ItemsControl = itemsControl;
        MouseEventArgs = mouseEventArgs;
        DraggingStartingPoint = draggingStartingPoint;
    }

    /// <summary>
    /// Drag-drop source of the drag and drop action
    /// </summary>
    public ItemsControl ItemsControl;

    /// <summary>
    /// Mouse event arguments
    /// </summary>
    public MouseEventArgs MouseEventArgs;

    /// <summary>
    /// The dragging starting point
    /// </summary>
    public Point DraggingStartingPoint;
}
