/*
 * Stands in for an OPC group by implementing item management and a connection point with stubs.
 * AddItems, RemoveItems, SetActiveState, SetClientHandles, SetDatatypes and ValidateItems ignore
 * their inputs and return zero pointers for their result and error arrays. CreateEnumerator yields
 * null. The class is also its own connection point container: FindConnectionPoint returns this
 * object, and Advise on it hands back a fixed cookie without storing the sink.
 */
using System;
using System.Dynamic;
using System.Runtime.InteropServices;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using OpcRcw.Da;
using Log = Core.Lib.BaseClass.Logger; 

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// One object fills both the container role and its single connection point, so no separate
    /// connection-point object is ever created.
    /// </summary>
    public class FakeGroup : IOPCItemMgt, OpcRcw.Comn.IConnectionPointContainer, OpcRcw.Comn.IConnectionPoint
    {
        public void AddItems(int dwCount, OPCITEMDEF[] pItemArray, out IntPtr ppAddResults, out IntPtr ppErrors)
        {
            // Both out pointers are zero and nothing is allocated here, so a caller gets no result
            // or error array to read or free.
            ppAddResults = (new IntPtr(0));
            ppErrors = (new IntPtr(0));
        }

        public void CreateEnumerator(ref Guid riid, out object ppUnk)
        {
            ppUnk = null;
        }

        public void RemoveItems(int dwCount, int[] phServer, out IntPtr ppErrors)
        {
            ppErrors = (new IntPtr(0));
        }

        public void SetActiveState(int dwCount, int[] phServer, int bActive, out IntPtr ppErrors)
        {
            ppErrors = (new IntPtr(0));
        }

        public void SetClientHandles(int dwCount, int[] phServer, int[] phClient, out IntPtr ppErrors)
        {
            ppErrors = (new IntPtr(0));
        }

        public void SetDatatypes(int dwCount, int[] phServer, short[] pRequestedDatatypes, out IntPtr ppErrors)
        {
            ppErrors = (new IntPtr(0));
        }

        public void ValidateItems(int dwCount, OPCITEMDEF[] pItemArray, int bBlobUpdate, out IntPtr ppValidationResults,out IntPtr ppErrors)
        {
            ppValidationResults = (new IntPtr(0));
            ppErrors = (new IntPtr(0));
        }

        private bool tryGetItem(ref MonitoringSamplesContainer item)
        {
            return false;
        }

        private bool addItem()
        {
            return false;
        }

        public void EnumConnectionPoints(out OpcRcw.Comn.IEnumConnectionPoints ppenum)
        {
            throw new NotImplementedException();
        }

        public void FindConnectionPoint(ref Guid riid, out OpcRcw.Comn.IConnectionPoint ppCP)
        {
            // Every riid gets the same answer, so a client asking for any callback interface ends
            // up calling Advise on this object.
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            // The sink is neither stored nor called; every call returns cookie -1.
            pdwCookie = -1;
        }

        public void EnumConnections(out OpcRcw.Comn.IEnumConnections ppenum)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionPointContainer(out OpcRcw.Comn.IConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        public void Unadvise(int dwCookie)
        {
            throw new NotImplementedException();
        }
    }
}
