/*
 * Drop message for a block output landing on the diagram output shelf, optionally naming the
 * diagram output it targets.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Core.Lib;
using System.Windows;


namespace Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages
{
    public class BlockOutputDroppedToDiagramOutputShelfMessage : BaseElementDroppedMessage
    {
        public BaseDiagramOutputElement TargetDiagramOutput { get; private set; }

        /// <summary>
        /// Leaves TargetDiagramOutput null, so receivers must handle a drop with no target.
        /// </summary>
        public BlockOutputDroppedToDiagramOutputShelfMessage(FrameworkElement element, Point mousePosition) : base(element, mousePosition)
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor for element and position, then sets the target.
        /// </summary>
        public BlockOutputDroppedToDiagramOutputShelfMessage(FrameworkElement element, BaseDiagramOutputElement targetDiagramOutput, Point mousePosition) : this(element, mousePosition)
        {
            TargetDiagramOutput = targetDiagramOutput;
        }
    }
}
