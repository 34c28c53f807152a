namespace Dravevio.NextGenAP.Controls.Automation
{
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Core.Automation;

    /// <summary>
    /// Class responsible for the automation peer
    /// </summary>
    public class BlockElementAutomationPeer : BaseElementAutomationPeer
    {
        /// <summary>
        /// Gets the automation id of the object
        /// </summary>
        /// <returns>The generated AutomationId.</returns>
        protected override string GetAutomationIdCore()
        {
            // The id joins ExecutionId and Order with an underscore, so two blocks sharing both
            // values get the same automation id; the cast throws for owners that are not
            // BlockElement.
            return $"{((BlockElement)this.Owner).ExecutionId}_{((BlockElement)this.Owner).Order}";
        }
    }
}
