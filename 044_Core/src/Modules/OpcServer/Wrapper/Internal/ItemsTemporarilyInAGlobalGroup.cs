using System;
using System.Collections.Generic;
using System.Linq;
using OpcRcw.Da;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper.Internal
{
     /// <summary>
        /// This OPC group temporarily manages items; it adds the given items to the group
        /// on construction and records the server handles and error codes returned.
        /// Call its Clear method to release all Items in the group.
        /// Items can also be fetched via their client handle.
        /// </summary>
        public class ItemsTemporarilyInAGlobalGroup
        {
            #region Public Properties

            /// <summary>
            /// Return value, used to receive the error codes returned by various operations
            /// </summary>
            public int[] Errors;

            /// <summary>
            /// Returns the server handle for the item
            /// </summary>
            public int[] ServerHandles;
            
            #endregion

            #region Public Constructor

            #region Constructor

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="items">Items</param>
            /// <param name="group">Group</param>
            /// <param name="active">Active</param>
            public ItemsTemporarilyInAGlobalGroup(IEnumerable<DataItem> items,
                                                  IOPCItemMgt group,
                                                  bool active, ICustomLogger logger)
            {
                m_logger = logger;
                OpcItemHandleList = items;
                IOPCItemMgtobj = group;

                // With no items, no AddItems call is made and ServerHandles stays null, so Clear
                // does nothing.
                if (items.Count() <= 0) return;
                Add(active);
            }
            #endregion
            #endregion

            #region Public Methods

            #region Clear()

            /// <summary>
            /// Deletes the contents of the group
            /// </summary>
            public void Clear()
            {
                Remove(true);
            }
            #endregion

            #region FindByClientHandle(int handle)
            /// <summary>
            /// Find the corresponding value field through the client handle
            /// </summary>
            internal DataItem FindByClientHandle(int handle)
            {
                // Client handles are assigned as 0-based positions in the item sequence during
                // Add, so the handle is used directly as an index; an out-of-range handle throws.
                return OpcItemHandleList.ElementAt(handle);
            }
            #endregion
            #endregion

            #region Private Methods

            #region Add(bool active)

            /// <summary>
            /// Adds the items to the group.
            /// </summary>
            private void Add(bool active)
            {
                try
                {
                    // Client handle counter: the first item gets 0, the second 1, and so on,
                    // matching ElementAt in FindByClientHandle.
                    int handleIndex = 0;
                    // The item sequence is enumerated several times here and in
                    // FindByClientHandle, so it must yield the same items in the same order each
                    // time.
                    IOPCItemMgtobj.AddItems(OpcItemHandleList.Count(),
                                            OpcItemHandleList.Select(i =>
                                                              {
                                                                  OPCITEMDEF opcItemDef = new OPCITEMDEF();
                                                                  opcItemDef.szItemID = i.OpcAddress;
                                                                  opcItemDef.bActive = active ? 1 : 0;
                                                                  opcItemDef.hClient = handleIndex++;
                                                                  return opcItemDef;
                                                              }).ToArray(), out Pitemresults, out Perrors);

                    // Both arrays hold one entry per item in the same order as the items passed; a
                    // failing item has a nonzero code in Errors at its index.
                    ServerHandles = OpcCom.Interop.GetInt32s(ref Pitemresults, OpcItemHandleList.Count(), true);
                    Errors = OpcCom.Interop.GetInt32s(ref Perrors, OpcItemHandleList.Count(), true);
                }
                catch (Exception e)
                {
                    // On failure ServerHandles stays null, so a later Clear skips RemoveItems.
                    Logger.Instance.Error(typeof(ItemsTemporarilyInAGlobalGroup), @"Exception:" + e.Message);
                }
            }
            #endregion

            #region Remove(bool active)

            /// <summary>
            /// Delete the contents of the group
            /// </summary>
            private void Remove(bool active)
            {
                // Null means nothing was added or the items were already removed, which makes
                // repeated Clear calls harmless.
                if (ServerHandles == null)
                    return;
                try
                {
                    IOPCItemMgtobj.RemoveItems(ServerHandles.Length, ServerHandles, out Perrors);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(typeof(ItemsTemporarilyInAGlobalGroup), @"Exception:" + e.Message);
                }
                // Reset even when RemoveItems throws so a second Clear does not try to remove the
                // same handles again.
                ServerHandles = null;
            }
            #endregion
            #endregion
            #region Private Fields

            private readonly ICustomLogger m_logger;

            /// <summary>
            /// Item management collection
            /// </summary>
            private IOPCItemMgt IOPCItemMgtobj;
            
            private IEnumerable<DataItem> OpcItemHandleList;
            /// <summary>
            /// Point to the error code.
            /// </summary>
            private IntPtr Perrors = IntPtr.Zero;

            /// <summary>
            /// Client-to-server handles.
            /// </summary>
            private IntPtr Pitemresults = IntPtr.Zero;
            #endregion
        }
}
