/*
 * Creates, looks up and removes OPC DA groups on the server supplied through Initialize, keeping
 * each group's item-management interface in a dictionary keyed by the server handle. Failures do
 * not throw to the caller: creation returns the InvalidHandle sentinel, lookups return null, and
 * the cause is only logged. One lock object guards the dictionary and the server calls that add
 * and remove groups. Deleting a group drops it from the dictionary, asks the server to remove it
 * and then releases the COM reference through the interop proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Core.Lib.Interface;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
    internal class GroupManager : IGroupManager
    {
        private readonly object _groupManagerLock = new object();
        private readonly ICustomLogger _logger;
        private readonly IOpcComInteropProxy _opcComInteropProxy;
        /// <summary>
        /// Maps the handle returned by AddGroup to the group's interface; DeleteGroup makes no
        /// server call for a handle that is not in this map.
        /// </summary>
        private readonly Dictionary<int, IOPCItemMgt> _createdGroups;
        private IOPCServer _server;

        public GroupManager(ICustomLogger logger, IOpcComInteropProxy opcComInteropProxy)
        {
            _logger = logger;
            _opcComInteropProxy = opcComInteropProxy;
            _createdGroups = new Dictionary<int, IOPCItemMgt>();
        }

        public int InvalidHandle => 134217728;

        public bool IsInitialized => _server != null;

        public void Clear()
        {
            // The keys are copied first because DeleteGroup removes entries, and changing a
            // Dictionary while enumerating it throws.
            foreach (int serverHandle in _createdGroups.Keys.ToList())
            {
                DeleteGroup(serverHandle);
            }
        }

        public IOPCItemMgt CreateGroup(string name, bool active, int updateInterval, out int serverGroupHandle)
        {
            // Starts as the sentinel and is overwritten only when the new handle resolves to a
            // stored group, so on failure callers get InvalidHandle together with a null result.
            serverGroupHandle = InvalidHandle;
            int createdGroupHandle = CreateGroup(name, active, updateInterval);
            IOPCItemMgt opcItemMgt = GetGroup(createdGroupHandle);
            if (opcItemMgt != null)
                serverGroupHandle = createdGroupHandle;

            return opcItemMgt;
        }

        public int CreateGroup(string name, bool active, int updateInterval)
        {
            if (!IsInitialized)
                return InvalidHandle;

            int serverHandle = InvalidHandle;

            lock (_groupManagerLock)
            {
                // AddGroup takes the time bias as a pointer, so a float 0 is pinned to give it a
                // fixed address; the finally block frees it, including on the early returns.
                var timebiasPtr = GCHandle.Alloc(0f, GCHandleType.Pinned);
                try
                {
                    int revisedUpdateRate = 0;
                    Guid iidRequestedInterface = typeof(IOPCItemMgt).GUID;
                    object groupUnknown;
                    try
                    {
                        // The client handle is the number of stored groups plus one, e.g. 1 when
                        // none exist yet.
                        _server.AddGroup(name, active ? 1 : 0, updateInterval, _createdGroups.Count() + 1, IntPtr.Zero,
                            timebiasPtr.AddrOfPinnedObject(),
                            0, out serverHandle, out revisedUpdateRate, ref iidRequestedInterface,
                            out groupUnknown);
                    }
                    catch
                    {
                        _logger.Debug("Failed to create a common group");
                        return InvalidHandle;
                    }

                    // A call that succeeds but does not yield an IOPCItemMgt counts as a failure,
                    // and nothing is stored.
                    var opcItemMgt = groupUnknown as IOPCItemMgt;

                    if (opcItemMgt == null)
                    {
                        _logger.Debug("Failed to create a common group");
                        return InvalidHandle;
                    }

                    _createdGroups.Add(serverHandle, opcItemMgt);
                }
                finally
                {
                    if (timebiasPtr.IsAllocated)
                        timebiasPtr.Free();
                }
            }

            return serverHandle;
        }

        public void DeleteGroup(int handle)
        {
            // The group is fetched before removal so that its COM reference can still be released
            // afterwards.
            IOPCItemMgt opcItemMgt = GetGroup(handle);
            lock (_groupManagerLock)
            {
                _createdGroups.Remove(handle);
            }

            if (opcItemMgt == null)
                return;

            lock (_groupManagerLock)
            {
                try
                {
                    _server.RemoveGroup(handle, 0);
                }
                catch (Exception exception)
                {
                    _logger.Warn($"Failed to DeleteGroup; exception: {exception.Message}");
                    _logger.Debug($"Failed to DeleteGroup; exception: {exception}");
                }
            }

            // The local copy is passed by reference so ReleaseComObject can null it after handing
            // it to the proxy.
            object comServerToRelease = opcItemMgt;
            ReleaseComObject(ref comServerToRelease);
        }

        public IOPCItemMgt GetGroup(int handle)
        {
            lock (_groupManagerLock)
            {
                if (!_createdGroups.ContainsKey(handle))
                {
                    _logger.Debug($"The group for the handle({handle}) has not been created");
                    return null;
                }

                return _createdGroups[handle];
            }
        }

        public void Initialize(IOPCServer server)
        {
            _server = server;
        }

        private void ReleaseComObject(ref object obj)
        {
            if (obj == null)
                return;

            _opcComInteropProxy.ReleaseServer(obj);

            obj = null;
        }
    }
}
