/*
 * Base payload for the drop messages: it holds the dropped WPF element and the mouse position,
 * both fixed at construction by private setters.
 */
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class BaseElementDroppedMessage
    {
        public FrameworkElement Element { get; private set; }

        public Point MousePosition { get; private set; }

        public BaseElementDroppedMessage(FrameworkElement element, Point mousePosition)
        {
            Element = element;
            MousePosition = mousePosition;
        }
    }
}
