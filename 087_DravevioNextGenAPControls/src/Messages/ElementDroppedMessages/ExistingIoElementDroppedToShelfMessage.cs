/*
 * Message for an existing I/O element dropped onto a shelf, carrying both the dragged element and
 * the element it landed on.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class ExistingIoElementDroppedToShelfMessage
    {
        public FrameworkElement Element { get; private set; }
        /// <summary>
        /// Both properties have private setters, so each message keeps the pair given to its
        /// constructor.
        /// </summary>
        public FrameworkElement DropTargetElement { get; private set; }

        public ExistingIoElementDroppedToShelfMessage(FrameworkElement element, FrameworkElement dropTargetElement)
        {
            Element = element;
            DropTargetElement = dropTargetElement;
        }
    }
}
