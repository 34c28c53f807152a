/*
 * Message reporting that an existing sequence state element was dropped onto a shelf; the element
 * cannot be changed from outside after construction.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class ExistingSequenceStateDroppedToShelfMessage
    {
        public FrameworkElement Element { get; private set; }

        public ExistingSequenceStateDroppedToShelfMessage(FrameworkElement element)
        {
            Element = element;
        }
    }
}
