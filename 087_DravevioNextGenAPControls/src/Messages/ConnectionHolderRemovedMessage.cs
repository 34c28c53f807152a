/*
 * Message carrying an element whose connection holder was removed; the private setter means the
 * element cannot change once the message is built.
 */
using System.Windows;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.Messages
{
    public class ConnectionHolderRemovedMessage
    {
        public FrameworkElement Element { get; private set; }

        /// <summary>
        /// Takes a BaseElement but stores it as a FrameworkElement, so receivers see only the
        /// FrameworkElement view.
        /// </summary>
        public ConnectionHolderRemovedMessage(BaseElement element)
        {
            Element = element;
        }
    }
}
