/*
 * Forwards each browse call to a COM object that implements IOPCBrowseServerAddressSpace, holding
 * a lock on that object for the length of the call. The enumerators it hands out are not guarded,
 * so reading them, for example through ToList, takes place outside the lock. The browse position
 * is state held by the server, so a ChangeBrowsePosition followed by a BrowseOPCItemIDs call takes
 * two separate locks, and another thread can move the position in between.
 */
using Core.Lib.Interface;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    ///   Wrapper around the OPCRCW IOPCBrowseServerAddressSpace interface.
    /// </summary>
    public class OPCBrowseServerAddressSpace : IOPCBrowseServerAddressSpace
    {
        // Backing field
        private IOPCBrowseServerAddressSpace server;

        #region Constructor
        /// <summary>
        ///   Constructs a new instance of the OPCBrowseServerAddressSpace class.
        /// </summary>
        public OPCBrowseServerAddressSpace(object comObject)
        {
            // The direct cast throws InvalidCastException when the object does not implement the
            // interface.
            this.server = (IOPCBrowseServerAddressSpace)comObject;
        }
        #endregion

        #region OPCBrowseServerAddressSpace Members
        public virtual void BrowseAccessPaths(string szItemID, out IEnumString ppIEnumString)
        {
            // Locking the wrapped COM object serialises these calls with any other code that locks
            // the same instance.
            lock (server)
            {
                this.server.BrowseAccessPaths(szItemID, out ppIEnumString);
            }
        }

        public virtual void BrowseOPCItemIDs(OPCBROWSETYPE dwBrowseFilterType, string szFilterCriteria, short vtDataTypeFilter, int dwAccessRightsFilter, out IEnumString ppIEnumString)
        {
            lock (server)
            {
                this.server.BrowseOPCItemIDs(dwBrowseFilterType, szFilterCriteria, vtDataTypeFilter, dwAccessRightsFilter, out ppIEnumString);
            }
        }

        public virtual void ChangeBrowsePosition(OPCBROWSEDIRECTION dwBrowseDirection, string szString)
        {
            lock (server)
            {
                // The new position applies to every later browse call made on this server object.
                server.ChangeBrowsePosition(dwBrowseDirection, szString);
            }
        }

        public virtual void GetItemID(string szItemDataID, out string szItemID)
        {
            lock (server)
            {
                this.server.GetItemID(szItemDataID, out szItemID);
            }
        }

        public virtual void QueryOrganization(out OPCNAMESPACETYPE pNameSpaceType)
        {
            lock (server)
            {
                this.server.QueryOrganization(out pNameSpaceType);
            }
        }

        #endregion


    }
}
