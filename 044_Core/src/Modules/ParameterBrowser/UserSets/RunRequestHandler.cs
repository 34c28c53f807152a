/*
 * Collects the NodeId of each virtual-drive instance reported in Running status, and counts as
 * finished once enough nodes are collected to reach the expected count given to the base class.
 */
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.VirtualDrive;

namespace Core.Modules.ParameterBrowser.UserSets
{
    class RunRequestHandler : RequestHandler
    {
        private readonly object _lockObj = new object();
        private readonly List<int> _nodes;

        public RunRequestHandler(ICustomLogger logger, int count) : base(logger, count)
        {
            _nodes = new List<int>();
        }

        public List<int> Nodes => _nodes;

        /// <summary>
        /// With a count of 3, the handler is finished after the third Running instance. A node
        /// reported twice counts twice.
        /// </summary>
        protected override bool IsFinished => ExpectedHandledRequestCount <= (_nodes?.Count ?? 0);
        protected override bool HandleStatusChange(IVirtualDriveInstance instance)
        {
            if (instance.Status != Core.Lib.VirtualDrive.VdStatus.Running)
            {
                // Instances in any other status are not collected and are reported as unhandled.
                return false;
            }

            Logger.Debug(string.Format("RunRequestHandler collected vd instance with nodeId: {0}", instance.NodeId));
            lock (_lockObj)
            {
                Nodes.Add(instance.NodeId);
            }
            return true;
        }
    }
}
