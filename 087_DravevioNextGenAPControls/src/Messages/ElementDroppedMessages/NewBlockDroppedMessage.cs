/*
 * Drop message for a newly created block; it adds nothing to the base element and mouse position.
 */
using System.Windows;
using Core.Lib;


namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class NewBlockDroppedMessage : BaseElementDroppedMessage
    {
        public NewBlockDroppedMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }
    }
}
