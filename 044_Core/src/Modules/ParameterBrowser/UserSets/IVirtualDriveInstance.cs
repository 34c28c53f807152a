using Core.Lib.VirtualDrive;

using System;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Interface for virtual drives instances.
    /// </summary>
    public interface IVirtualDriveInstance
    {
        /// <summary>
        /// Notifies about status changes.
        /// </summary>
        event EventHandler<VdStatusEventArgs> StatusChanged;

        /// <summary>
        /// Drive type of this instance.
        /// </summary>
        string DriveType { get; }

        /// <summary>
        /// Gets a virtual drives unique indentifier.
        /// </summary>
        Guid Identifier { get; }

        /// <summary>
        /// Get's a direct access to virtual drive instance.
        /// </summary>
        object Instance { get; }

        /// <summary>
        /// Gets name of virtual drives.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get's node ID of this virtual drive.
        /// </summary>
        int NodeId { get; }

        /// <summary>
        /// Gets or sets status of virtual drives.
        /// </summary>
        VdStatus Status { get; set; }
    }
}
