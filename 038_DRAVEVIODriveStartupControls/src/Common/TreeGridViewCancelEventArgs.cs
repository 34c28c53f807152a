/*
 * Event data for a tree grid node and action, plus a writable Cancel flag that starts false.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public class TreeGridViewCancelEventArgs : TreeGridViewEventArgs
    {
        public virtual bool Cancel { get; set; }

        public TreeGridViewCancelEventArgs(TreeGridViewNode node, TreeGridViewAction action)
            : base(node, action)
        {
        }
    }
}
