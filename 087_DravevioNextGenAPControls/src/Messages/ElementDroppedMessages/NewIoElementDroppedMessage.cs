/*
 * Drop message for a new IO element, optionally carrying an original IO element alongside the base
 * element and position.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Core.Lib;
using System.Windows;


namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class NewIoElementDroppedMessage : BaseElementDroppedMessage
    {
        /// <summary>
        /// OriginalElement is set after the base constructor stores element and position.
        /// </summary>
        public NewIoElementDroppedMessage(FrameworkElement element, BaseIoElement originalElement, Point mousePosition) : base(element, mousePosition)
        {
            OriginalElement = originalElement;
        }

        public BaseIoElement OriginalElement { get; private set; }

        /// <summary>
        /// This overload leaves OriginalElement null, so receivers should check it before use.
        /// </summary>
        public NewIoElementDroppedMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }
    }
}
