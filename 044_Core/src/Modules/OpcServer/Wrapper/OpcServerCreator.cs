/*
 * Creates and releases a COM object of class CLSID_OPCServerList through ole32 CoCreateInstanceEx,
 * requesting only IUnknown, either in-process or as a local server. CreateServer pins the IID so
 * its address can go into a single MULTI_QI entry, makes the call, frees the pin, and hands back
 * the interface only when that entry's HRESULT is zero. ReleaseServer releases the runtime
 * callable wrapper repeatedly until its count reaches zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading; 

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// The factory class that is used to create the OPC DA server class using
    /// CoCreateInstanceEx, in order to be able to create the COM server
    /// in-process or as a local server.
    /// </summary>
    internal sealed class OPCServerCreator
    {
        // MULTI_QI structure
        private struct MULTI_QI
        {
            /// <summary>
            /// Must hold the address of the Guid in memory that stays put during the call, which is
            /// why CreateServer pins IID_IUnknown.
            /// </summary>
            public IntPtr pIID;
            [MarshalAs(UnmanagedType.Interface)]
            public object pUnk;
            /// <summary>
            /// Receives the per-interface result; CreateServer counts only 0 (S_OK) as success.
            /// </summary>
            public int hr;
        };

        [Flags]
        private enum CLSCTX : uint
        {
            INPROC_SERVER = 1,
            LOCAL_SERVER = 4
        }

        private static Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private static Guid CLSID_OPCServerList = new Guid("13486D51-4821-11D2-A494-3CB306C10000");

        /// <summary>
        /// With PreserveSig false, a failing HRESULT from the call itself is thrown as an exception
        /// instead of being returned.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoCreateInstanceEx", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void CoCreateInstanceEx(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid clsid,
            [MarshalAs(UnmanagedType.IUnknown)] object punkOuter,
            CLSCTX dwClsCtx,
            IntPtr pServerInfo,
            uint dwCount,
            [In, Out] MULTI_QI[] pResults);

        // create OPC server
        public static bool CreateServer(ref object server, bool localServer = false)
        {
            bool res = false;
            // Passed as pServerInfo; a null pointer means the object is created on this machine.
            IntPtr pUnknown = IntPtr.Zero;
            GCHandle gcHandle;
            MULTI_QI[] mqi = new MULTI_QI[1];

            // Pinned so the garbage collector cannot move the Guid while mqi holds its address.
            gcHandle = GCHandle.Alloc(IID_IUnknown, GCHandleType.Pinned);
            mqi[0].pIID = gcHandle.AddrOfPinnedObject();
            mqi[0].pUnk = null;
            mqi[0].hr = 0;

            try
            {
                CLSCTX clsctx = 0;

                if (localServer)// local server
                {
                    clsctx = CLSCTX.LOCAL_SERVER;
                }
                else// in-process server
                {
                    clsctx = CLSCTX.INPROC_SERVER;
                }

                CoCreateInstanceEx(
                    CLSID_OPCServerList,
                    null,
                    clsctx,
                    pUnknown,
                    1, // dwCount
                    mqi
                );
            }
            finally
            {
                // Runs even when CoCreateInstanceEx throws; the exception then propagates and
                // server keeps its old value.
                if (gcHandle.IsAllocated)
                    gcHandle.Free();
            }

            if (mqi[0].hr == 0)
            {
                server = mqi[0].pUnk;
                res = true;
            }

            return res;
        }

        // destroy OPC server
        public static bool ReleaseServer(ref object serv)
        {
            bool res = true;

            try // Release the server
            {
                if (serv != null && serv.GetType().IsCOMObject)
                {
                    int refCount = 0;
                    int cnt = 0;

                    do
                    {
                        // Caps the loop at 1001 attempts, each failed one waiting 100 ms. If the
                        // very first release throws, refCount is still 0, so the loop ends after
                        // that single wait.
                        if (cnt > 1000)
                            break;

                        try
                        {
                            // Release the COM object.
                            refCount = Marshal.ReleaseComObject(serv);
                        }
                        catch // the remote server still be shutting down
                        {
                            Thread.Sleep(100);
                        }

                        cnt++;
                    }
                    while (refCount != 0);
                }
            }
            catch
            {
                // Reached only for exceptions outside the inner catch; a null or non-COM serv
                // never gets here and leaves the result true.
                res = false;
            }

            return res;
        }

    }
}
