/*
 * Drop message for a new sequence state that adds a state number to the element and mouse position
 * held by BaseElementDroppedMessage.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class NewSequenceStateDroppedMessage : BaseElementDroppedMessage
    {
        /// <summary>
        /// The constructor does not set this, so it stays 0 until a caller assigns it.
        /// </summary>
        public int StateNumber { get; set; }

        public NewSequenceStateDroppedMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }
    }
}
