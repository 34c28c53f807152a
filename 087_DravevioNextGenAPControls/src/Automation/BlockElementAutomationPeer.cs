using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Core.Automation;

namespace Dravevio.NextGenAP.Controls.Automation
{
    /// <summary>
    /// Exposes <see cref="BlockElement"/> types to UI Automation.
    /// </summary>
    public partial class BlockElementAutomationPeer : BaseElementAutomationPeer
    {
        public BlockElementAutomationPeer(BlockElement blockElement) : base(blockElement)
        {
            BlockElement = blockElement;
        }

        private BlockElement BlockElement { get; }

        /// <summary>
        /// Gets the automation identifier for the element that is associated with the UI Automation peer.
        /// </summary>
        /// <returns>The automation identifier.</returns>
        protected override string GetAutomationIdCore()
        {
            // The identifier joins execution id and order with an underscore, so execution id 3 at
            // order 2 gives "3_2". Blocks sharing both values would get the same automation id.
            return this.BlockElement.ExecutionId.ToString() + "_" + this.BlockElement.Order.ToString();
        }
    }
}
