/*
 * Holds an event payload carrying a virtual drive status, and a result that pairs a success flag
 * with node numbers.
 */
using System;
using System.Collections.Generic;
using Core.Lib.VirtualDrive;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class VdStatusEventArgs : EventArgs
    {
        public VdStatusEventArgs(VdStatus status)
        {
            Status = status;
        }

        public VdStatus Status { get; }
    }
    
    public class RunVirtualDrivesResult
    {
        /// <summary>
        /// Shared failure result with an empty node list.
        /// </summary>
        public static RunVirtualDrivesResult Failed { get; } = new RunVirtualDrivesResult(false, null);
        public RunVirtualDrivesResult(bool succeeded, IEnumerable<int> nodes)
        {
            Succeeded = succeeded;
            // A null sequence becomes an empty list. Otherwise the nodes are copied into a new
            // list.
            Nodes = nodes == null ? new List<int>() : new List<int>(nodes);
        }

        public bool Succeeded { get; }
        public List<int> Nodes { get; }
    }
}
