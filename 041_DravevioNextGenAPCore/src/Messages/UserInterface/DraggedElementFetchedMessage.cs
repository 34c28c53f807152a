namespace Dravevio.NextGenAP.Core.Messages.UserInterface
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Dravevio.NextGenAP.Core.BaseClasses;

    /// <summary>
    /// Answer to FetchDraggedElementMessage. It pairs the resolved element with the ItemsControl it
    /// came from and the mouse event that started the drag.
    /// </summary>
    public class DraggedElementFetchedMessage
    {
        /// <summary>
        /// Drag-drop source of the drag and drop action
        /// </summary>
        public ItemsControl ItemsControl;

        /// <summary>
        /// Mouse event arguments
        /// </summary>
        public MouseEventArgs MouseEventArgs;

        /// <summary>
        /// The element being dragged
        /// </summary>
        public BaseElement Element;

        /// <summary>
        /// Message constructor with the following params:
        /// </summary>
        /// <param name="itemsControl">Drag-drop source of the drag and drop action</param>
        /// <param name="mouseEventArgs">Mouse event arguments</param>
        /// <param name="element">The element being dragged</param>
        public DraggedElementFetchedMessage(ItemsControl itemsControl, MouseEventArgs mouseEventArgs, BaseElement element)
        {
            // The references are stored unchecked, so a receiver must allow for a null Element
            // when nothing was under the mouse.
            this.ItemsControl = itemsControl;
            this.MouseEventArgs = mouseEventArgs;
            this.Element = element;
        }
    }
}
