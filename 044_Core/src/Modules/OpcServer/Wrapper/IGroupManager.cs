using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Implements methods of IOPCServer interface which are used to manage groups.
    /// </summary>
    public interface IGroupManager {
        /// <summary>
        /// Gets value of an invalid group handle.
        /// </summary>
        int InvalidHandle { get; }

        /// <summary>
        /// Initialize must be called with a server before groups are created or read.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Initialize <see cref="GroupManager"/> with server.
        /// </summary>
        /// <param name="server"><see cref="OpcServer"/> to initialize with.</param>
        void Initialize( IOPCServer server );

        /// <summary>
        /// Clears all groups.
        /// </summary>
        void Clear();

        /// <summary>
        /// Deletes an group with given handle.
        /// </summary>
        /// <param name="handle"></param>
        void DeleteGroup( int handle );

        /// <summary>
        /// Gets an existing group.
        /// </summary>
        /// <param name="handle">Handle of the group to get.</param>
        /// <returns>The existing group.</returns>
        IOPCItemMgt GetGroup( int handle );

        /// <summary>
        /// Creates tha group which can contain other groups and Opc items.
        /// </summary>
        /// <param name="name">The group name.</param>
        /// <param name="active">Indicate if this is the active group.</param>
        /// <param name="updateInterval">Group update interval.</param>
        /// <param name="serverGroupHandle">The server group handle.</param>
        /// <returns>Create and empty group instance.</returns>
        IOPCItemMgt CreateGroup(string name, bool active, int updateInterval, out int serverGroupHandle);

        /// <summary>
        /// Create the group with specified update interval.
        /// </summary>
        /// <param name="name">The group name.</param>
        /// <param name="active">Indicate if this is the active group.</param>
        /// <param name="updateInterval">Group update interval.</param>
        /// <returns>The group handle.</returns>
        int CreateGroup(string name, bool active, int updateInterval);
    }
}
