namespace Dravevio.NextGenAP.Core.Messages.UserInterface
{
    using System.Windows;
    using System.Windows.Input;
    using Dravevio.NextGenAP.Core.BaseClasses;

    /// <summary>
    /// Raised once the dragged element is resolved into a DataObject. A receiver can then start the
    /// drag from AssociatedObject using the same mouse event.
    /// </summary>
    public class DataObjectOfDraggedElementFetchedMessage
    {
        /// <summary>
        /// The object that was the source of the MouseDown event
        /// </summary>
        public object AssociatedObject;

        /// <summary>
        /// Mouse event arguments
        /// </summary>
        public MouseEventArgs MouseEventArgs;

        /// <summary>
        /// The DataObject to enable Drag and Drop
        /// </summary>
        public DataObject DataObject;

        /// <summary>
        /// The element to be dragged
        /// </summary>
        public BaseElement Element;

        /// <summary>
        /// Message constructor with the following params:
        /// </summary>
        /// <param name="associatedObject">The object that was the source of the MouseDown event</param>
        /// <param name="mouseEventArgs">Mouse event arguments</param>
        /// <param name="dataObject">The DataObject to enable Drag and Drop</param>
        /// <param name="element">The element to be dragged</param>
        public DataObjectOfDraggedElementFetchedMessage(object associatedObject, MouseEventArgs mouseEventArgs, DataObject dataObject, BaseElement element)
        {
            // All four values are stored exactly as passed, with no null checks, so any of them
            // may be null.
            this.AssociatedObject = associatedObject;
            this.MouseEventArgs = mouseEventArgs;
            this.DataObject = dataObject;
            this.Element = element;
        }
    }
}
