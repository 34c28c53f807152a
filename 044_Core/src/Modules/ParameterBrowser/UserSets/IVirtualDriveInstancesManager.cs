using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Manager for virtual drives instances.
    /// </summary>
    public interface IVirtualDriveInstancesManager : IDisposable
    {
        /// <summary>
        /// Initialization must finish before drives are run, enabled, disabled or closed.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Runs virtual drives of specific profile.
        /// </summary>
        /// <param name="virtualDriveType">Type of virtual drives.</param>
        /// <param name="count">Number of virtual drives to run.</param>
        /// <returns>Result of virtual drives.</returns>
        Task<RunVirtualDrivesResult> RunVirtualDrivesAsync(string virtualDriveType, int count);

        /// <summary>
        /// Closes given virtual drives.
        /// </summary>
        /// <param name="nodes">Drive nodes.</param>
        Task<bool> CloseDrivesAsync(IEnumerable<int> nodes);

        /// <summary>
        /// Disables virtual drives.
        /// </summary>
        /// <param name="nodes">Drive nodes.</param>
        Task<bool> DisableDrivesAsync(IEnumerable<int> nodes);

        /// <summary>
        /// Parallel enables virtual drives.
        /// </summary>
        /// <param name="nodes">Drive nodes.</param>
        Task<bool> EnableDrivesAsync(IEnumerable<int> nodes);

        /// <summary>
        /// Gets a list of supported virtual drive types.
        /// </summary>
        /// <returns>Supported virtual drive types.</returns>
        List<string> GetAvailableDriveTypes();
    }
}
