/*
 * Drop message for an existing IO element: beyond element and mouse position it can carry the
 * original IO element and exposes a PreviousLocation point.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Core.Lib;
using System.Windows;


namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class ExistingIoElementDroppedMessage : BaseElementDroppedMessage
    {
        /// <summary>
        /// Use this overload when the source IO element is known; it sets OriginalElement after the
        /// base stores element and position.
        /// </summary>
        public ExistingIoElementDroppedMessage(FrameworkElement element, BaseIoElement originalElement, Point mousePosition) : base(element, mousePosition)
        {
            OriginalElement = originalElement;
        }

        public Point PreviousLocation { get; private set; }

        public BaseIoElement OriginalElement { get; private set; }

        /// <summary>
        /// This overload leaves OriginalElement null.
        /// </summary>
        public ExistingIoElementDroppedMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }
    }
}
