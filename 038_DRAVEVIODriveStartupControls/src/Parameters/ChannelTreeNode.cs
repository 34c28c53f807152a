using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Child groups are appended to existing nodes, not replacing them.
    /// </summary>
    public class ChannelTreeNode : BrowsableTreeNode
    {
        public ChannelTreeNode(string text) : base(text)
        {
        }

        public override void OnBrowsingFinished(System.Collections.Generic.IEnumerable<object> results)
        {
            // Returns without adding anything when the node has no child collection or the browse failed.
            if (Nodes == null || results == null)
            {
                return;
            }

            // Non-string results are skipped, and duplicate names each get their own group node.
            results.OfType<string>().ForEach(a => Nodes.Add(new GroupTreeNode(a)));
        }
    }
}
