/*
 * Drop message for a block already on the diagram; it adds a PreviousLocation point to the base
 * element and mouse position.
 */
using System.Windows;
using Core.Lib;


namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class ExistingBlockDroppedMessage : BaseElementDroppedMessage
    {
        public Point PreviousLocation { get; private set; }

        public ExistingBlockDroppedMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }
    }
}
