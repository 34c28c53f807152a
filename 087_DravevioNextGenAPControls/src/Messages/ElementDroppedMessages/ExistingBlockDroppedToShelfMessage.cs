/*
 * Message reporting that an existing block element was dropped onto a shelf; the element is set
 * once in the constructor and stays fixed.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class ExistingBlockDroppedToShelfMessage
    {
        public FrameworkElement Element { get; private set; }

        public ExistingBlockDroppedToShelfMessage(FrameworkElement element)
        {
            Element = element;
        }
    }
}
