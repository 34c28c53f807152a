/*
 * Keeps one shared OPC group named "CommonGroup" and hands out its item-management and synchronous
 * read/write interfaces. The group itself is held by the injected group manager, and this class
 * keeps only the server handle it returned, with 0 meaning no group. Initialize must run after the
 * group manager has its server. If the handle is still registered there, Initialize reuses it
 * instead of creating a second group. Clear deletes the group through the manager and resets the
 * handle, so the next Initialize creates a new one.
 */
using System;
using OpcRcw.Da;
using Core.Lib.Interface;
using log4net;

namespace Core.Modules.OpcServer.Wrapper
{
    internal class CommonGroupContainer: ICommonGroupContainer, IOpcAccessInterfacesProvider
    {
        private readonly IGroupManager _groupManager;
        private int _serverGroupHandle;
        private readonly ICustomLogger _logger;
        
        public CommonGroupContainer(ICustomLogger logger, IGroupManager groupManager)
        {
            _logger = logger;
            _groupManager = groupManager;
        }

        /// <summary>
        /// Both checks are needed, because a nonzero handle can outlive a group manager that has
        /// lost its server.
        /// </summary>
        public bool IsInitialized => _serverGroupHandle != 0 && _groupManager.IsInitialized;

        public void Clear()
        {
            _groupManager.DeleteGroup(_serverGroupHandle);
            _serverGroupHandle = 0;
        }

        public IOPCItemMgt GetOpcItemMgt()
        {
            if(!IsInitialized)
                return null;

            return (IOPCItemMgt)_groupManager.GetGroup(_serverGroupHandle);
        }

        public IOPCSyncIO GetOpcSyncIo()
        {
            // The cast yields null when there is no group or when the group object does not expose
            // synchronous I/O.
            return GetOpcItemMgt() as IOPCSyncIO;
        }

        public void Initialize()
        {
            if (!_groupManager.IsInitialized)
            {
                _serverGroupHandle = 0;
                return;
            }

            if (IsInitialized)
            {
                // The handle counts as valid only while the manager still maps it to a group;
                // otherwise it is dropped and a new group is created below.
                if (_groupManager.GetGroup(_serverGroupHandle) != null)
                {
                    _logger.Debug($"GroupHandle is disposed: {_serverGroupHandle}, initializing common server group");
                    return;
                }

                _serverGroupHandle = 0;
            }

            try
            {
                var groupName = string.Format("{0}Group", "Common");
                int createHandle = _groupManager.CreateGroup(groupName, false, 0);

                // The manager reports failure with its own sentinel rather than 0, so failure is
                // stored as 0 here, which keeps IsInitialized false.
                if (createHandle == _groupManager.InvalidHandle)
                {
                    _logger.Error($"Failed to create a common group name: {groupName}");
                    _serverGroupHandle = 0;
                    return;
                }

                _serverGroupHandle = createHandle;
            }
            catch (Exception exception)
            {
                _logger.Error($"Failed to initialize common opc server group; exception: {exception}");
                _serverGroupHandle = 0;
            }
        }
    }
}
