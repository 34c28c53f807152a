/*
 * Carries the tree grid node and the action that an event concerns, fixed when constructed.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public class TreeGridViewEventArgs : EventArgs
    {
        public virtual TreeGridViewNode Node { get; private set; }

        public virtual TreeGridViewAction Action { get; private set; }

        /// <summary>
        /// Stores both arguments as given, with no null check, and nothing outside this class can
        /// reset them.
        /// </summary>
        public TreeGridViewEventArgs(TreeGridViewNode node, TreeGridViewAction action)
        {
            Node = node;
            Action = action;
        }
    }
}
