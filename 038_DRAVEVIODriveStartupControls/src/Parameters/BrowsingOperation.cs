/*
 * Pairs a browsed tree node with a deferred operation, and nothing runs until Do is called.
 */
using System;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    class BrowsingOperation
    {
        internal BrowsingOperation(IBrowsableTreeNode browsedNode, Func<object[]> operation)
        {
            BrowsedNode = browsedNode;
            Operation = operation;
        }

        internal virtual IBrowsableTreeNode BrowsedNode { get; private set; }

        /// <summary>
        /// Stays null until Do runs, and each Do call replaces it.
        /// </summary>
        internal virtual object[] Results { get; private set; }

        private Func<object[]> Operation { get; set; }

        internal virtual void Do()
        {
            // If the operation throws, the exception propagates and Results keeps its previous
            // value.
            Results = Operation();
        }
    }
}
