/*
 * Builds a block element peer's automation id from its owner's execution id and order, joined by a
 * separator string taken from resources.
 */
namespace Dravevio.NextGenAP.Controls.Automation
{
    using BlockElements;
    using Core.Automation;

    public class BlockElementAutomationPeer : BaseElementAutomationPeer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetAutomationIdCore()
        {
            // Any owner that is not a BlockElement throws on the cast.
            return ((BlockElement)this.Owner).ExecutionId.ToString() + (string)ResourceLookup.ResourceLookup.GetString(3662) + ((BlockElement)this.Owner).Order.ToString();
        }
    }
}
