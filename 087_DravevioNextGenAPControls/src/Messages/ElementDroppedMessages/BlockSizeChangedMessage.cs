/*
 * Tells receivers that a block's size changed, pairing the block with the diagram host that
 * contains it.
 */
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class BlockSizeChangedMessage
    {
        public FrameworkElement Element { get; private set; }

        public DiagramHost DiagramHostOfBlock;

        /// <summary>
        /// Takes a BaseElement but stores it as FrameworkElement, so BaseElement must be assignable
        /// to FrameworkElement.
        /// </summary>
        public BlockSizeChangedMessage(BaseElement element, DiagramHost diagramHost)
        {

            Element = element;
            DiagramHostOfBlock = diagramHost;
        }
    }
}
