/*
 * Exposes the static helpers of OpcCom.Interop through the IOpcComInteropProxy interface. Each
 * call is forwarded with its arguments unchanged, and the library's result is returned as it is.
 * The class holds no state of its own, so any two instances behave the same; the only shared
 * setting is PreserveUTC, which lives in OpcCom.Interop itself. The marshalling helpers come in
 * pairs: one overload takes a managed array and returns a native pointer, and the other takes a
 * pointer, an element count and a deallocate flag and returns a managed array.
 */
using System;
using System.Net;

namespace Core.Modules.OpcServer.Wrapper
{
    internal class OpcComInteropProxy
        : IOpcComInteropProxy
    {
        /// <summary>
        /// Reads and writes a static setting of OpcCom.Interop, so a value set through one proxy is
        /// seen by every other proxy and by every direct caller of that class in the process.
        /// </summary>
        public bool PreserveUTC
        {
            get
            {
                return OpcCom.Interop.PreserveUTC;
            }
            set
            {
                OpcCom.Interop.PreserveUTC = value;
            }
        }

        public Exception CreateException(string message, int code)
        {
            return OpcCom.Interop.CreateException(message, code);
        }

        public Exception CreateException(string message, Exception e)
        {
            return OpcCom.Interop.CreateException(message, e);
        }

        /// <summary>
        /// Creates an instance of the COM class with this clsid on hostName using credential and
        /// returns it untyped, for the caller to cast.
        /// </summary>
        public object CreateInstance(Guid clsid, string hostName, NetworkCredential credential)
        {
            return OpcCom.Interop.CreateInstance(clsid, hostName, credential);
        }

        public object CreateInstanceWithLicenseKey(Guid clsid, string hostName, NetworkCredential credential, string licenseKey)
        {
            return OpcCom.Interop.CreateInstanceWithLicenseKey(clsid, hostName, credential, licenseKey);
        }

        public string[] EnumComputers()
        {
            return OpcCom.Interop.EnumComputers();
        }

        public string GetComputerName()
        {
            return OpcCom.Interop.GetComputerName();
        }

        public DateTime GetFILETIME(nint pFiletime)
        {
            return OpcCom.Interop.GetFILETIME(pFiletime);
        }

        /// <summary>
        /// This is the array-to-pointer form; the ref-pointer overloads below read such data back,
        /// with size giving the element count.
        /// </summary>
        public nint GetFILETIMEs(DateTime[] datetimes)
        {
            return OpcCom.Interop.GetFILETIMEs(datetimes);
        }

        /// <summary>
        /// The pointer is passed by reference together with size and deallocate, exactly as
        /// received, so any change the library makes to the pointer reaches the caller's variable.
        /// </summary>
        public DateTime[] GetFILETIMEs(ref nint pArray, int size, bool deallocate)
        {
            return OpcCom.Interop.GetFILETIMEs(ref pArray, size, deallocate);
        }

        public Guid[] GetGUIDs(ref nint pInput, int size, bool deallocate)
        {
            return OpcCom.Interop.GetGUIDs(ref pInput, size, deallocate);
        }

        public nint GetInt16s(short[] input)
        {
            return OpcCom.Interop.GetInt16s(input);
        }

        public short[] GetInt16s(ref nint pArray, int size, bool deallocate)
        {
            return OpcCom.Interop.GetInt16s(ref pArray, size, deallocate);
        }

        public int[] GetInt32s(ref nint pArray, int size, bool deallocate)
        {
            return OpcCom.Interop.GetInt32s(ref pArray, size, deallocate);
        }

        public nint GetInt32s(int[] input)
        {
            return OpcCom.Interop.GetInt32s(input);
        }

        public string GetSystemMessage(int error)
        {
            return OpcCom.Interop.GetSystemMessage(error);
        }

        public nint GetUnicodeStrings(string[] values)
        {
            return OpcCom.Interop.GetUnicodeStrings(values);
        }

        public string[] GetUnicodeStrings(ref nint pArray, int size, bool deallocate)
        {
            return OpcCom.Interop.GetUnicodeStrings(ref pArray, size, deallocate);
        }

        public object GetVARIANT(object source)
        {
            return OpcCom.Interop.GetVARIANT(source);
        }

        /// <summary>
        /// The preprocess flag is forwarded unchanged, and the proxy adds no conversion of its own.
        /// </summary>
        public nint GetVARIANTs(object[] values, bool preprocess)
        {
            return OpcCom.Interop.GetVARIANTs(values, preprocess);
        }

        public object[] GetVARIANTs(ref nint pArray, int size, bool deallocate)
        {
            return OpcCom.Interop.GetVARIANTs(ref pArray, size, deallocate);
        }

        /// <summary>
        /// The proxy does not track whether this was already called, so repeated calls reach the
        /// library each time.
        /// </summary>
        public void InitializeSecurity()
        {
            OpcCom.Interop.InitializeSecurity();
        }

        public void ReleaseServer(object server)
        {
            OpcCom.Interop.ReleaseServer(server);
        }

        public void VariantClear(nint pVariant)
        {
            // Nothing here checks the pointer, so a zero or stale pointer reaches the library as
            // it is.
            OpcCom.Interop.VariantClear(pVariant);
        }

        /// <summary>
        /// No setup is needed, because all behaviour lives in the static OpcCom.Interop members.
        /// </summary>
        public OpcComInteropProxy()
        {
        }
    }
}
