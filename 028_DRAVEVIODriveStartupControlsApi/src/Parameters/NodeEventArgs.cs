/*
 * Event data carrying the IBrowsableTreeNode an event concerns, fixed at construction.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(IBrowsableTreeNode node)
        {
            Node = node;
        }

        public IBrowsableTreeNode Node { get; private set; }
    }
}
