// Stand-in for the OPC .NET API's COM helpers (OpcCom.Interop): only the members the suite calls.
// The array helpers copy to and from unmanaged memory for real; a zero pointer gives null. Servers
// are created from the class id and host the caller passes (its settings); with no COM (Mono) that
// throws, which the callers catch. Licensed creation always refuses.
namespace OpcCom
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Runtime.InteropServices;

    public static class Interop
    {
        public static bool PreserveUTC { get; set; }

        public static Exception CreateException(string message, int code) => new COMException(message, code);

        public static Exception CreateException(string message, Exception e) => new Exception(message, e);

        /// <summary>
        /// The credential is ignored here. The real helper passes it to COM to authenticate on the
        /// remote host, while this stub only asks for the type by class id and host.
        /// </summary>
        public static object CreateInstance(Guid clsid, string hostName, NetworkCredential credential) =>
            Activator.CreateInstance(Type.GetTypeFromCLSID(clsid, hostName, true));

        public static object CreateInstanceWithLicenseKey(Guid clsid, string hostName, NetworkCredential credential, string licenseKey) =>
            throw new NotSupportedException("Licensed server creation is not available.");

        /// <summary>
        /// The real helper lists the computers seen on the network, but this stub always gives an
        /// empty array.
        /// </summary>
        public static string[] EnumComputers() => new string[0];

        public static string GetComputerName() => Environment.MachineName;

        public static string GetSystemMessage(int error) => new Win32Exception(error).Message;

        /// <summary>
        /// This is empty here. The real helper sets the process-wide COM security before any server
        /// is created.
        /// </summary>
        public static void InitializeSecurity() { }

        public static void ReleaseServer(object server)
        {
            if (server != null && Marshal.IsComObject(server)) Marshal.ReleaseComObject(server);
        }

        public static void VariantClear(IntPtr pVariant) => NativeVariantClear(pVariant);

        [DllImport("oleaut32.dll", EntryPoint = "VariantClear")]
        private static extern int NativeVariantClear(IntPtr pVariant);

        public static DateTime GetFILETIME(IntPtr pFiletime) =>
            pFiletime == IntPtr.Zero ? DateTime.MinValue : ToDateTime(Marshal.ReadInt64(pFiletime));

        public static DateTime[] GetFILETIMEs(ref IntPtr pArray, int size, bool deallocate) =>
            Read(ref pArray, size, deallocate, 8, p => ToDateTime(Marshal.ReadInt64(p)));

        public static IntPtr GetFILETIMEs(DateTime[] datetimes) =>
            Write(datetimes, 8, (p, d) => Marshal.WriteInt64(p, PreserveUTC ? d.ToFileTimeUtc() : d.ToFileTime()));

        public static Guid[] GetGUIDs(ref IntPtr pInput, int size, bool deallocate) =>
            Read(ref pInput, size, deallocate, 16, p => (Guid)Marshal.PtrToStructure(p, typeof(Guid)));

        public static short[] GetInt16s(ref IntPtr pArray, int size, bool deallocate) =>
            Read(ref pArray, size, deallocate, 2, p => Marshal.ReadInt16(p));

        public static IntPtr GetInt16s(short[] input) => Write(input, 2, (p, v) => Marshal.WriteInt16(p, v));

        public static int[] GetInt32s(ref IntPtr pArray, int size, bool deallocate) =>
            Read(ref pArray, size, deallocate, 4, p => Marshal.ReadInt32(p));

        public static IntPtr GetInt32s(int[] input) => Write(input, 4, (p, v) => Marshal.WriteInt32(p, v));

        public static string[] GetUnicodeStrings(ref IntPtr pArray, int size, bool deallocate) =>
            Read(ref pArray, size, deallocate, IntPtr.Size, p =>
            {
                IntPtr s = Marshal.ReadIntPtr(p);
                string text = Marshal.PtrToStringUni(s);
                if (deallocate) Marshal.FreeCoTaskMem(s);
                return text;
            });

        public static IntPtr GetUnicodeStrings(string[] values) =>
            Write(values, IntPtr.Size, (p, v) => Marshal.WriteIntPtr(p, Marshal.StringToCoTaskMemUni(v)));

        public static object GetVARIANT(object source) => source;

        public static IntPtr GetVARIANTs(object[] values, bool preprocess) =>
            Write(values, 16, (p, v) => Marshal.GetNativeVariantForObject(v, p));

        public static object[] GetVARIANTs(ref IntPtr pArray, int size, bool deallocate) =>
            Read(ref pArray, size, deallocate, 16, p =>
            {
                object value = Marshal.GetObjectForNativeVariant(p);
                if (deallocate) NativeVariantClear(p);
                return value;
            });

        private static DateTime ToDateTime(long fileTime) =>
            PreserveUTC ? DateTime.FromFileTimeUtc(fileTime) : DateTime.FromFileTime(fileTime);

        private static T[] Read<T>(ref IntPtr pArray, int size, bool deallocate, int width, Func<IntPtr, T> read)
        {
            if (pArray == IntPtr.Zero || size < 0) return null;
            IntPtr start = pArray;
            T[] result = Enumerable.Range(0, size).Select(i => read(start + i * width)).ToArray();
            if (deallocate)
            {
                Marshal.FreeCoTaskMem(pArray);
                pArray = IntPtr.Zero;
            }
            return result;
        }

        private static IntPtr Write<T>(T[] values, int width, Action<IntPtr, T> write)
        {
            if (values == null) return IntPtr.Zero;
            IntPtr p = Marshal.AllocCoTaskMem(Math.Max(1, values.Length) * width);
            for (int i = 0; i < values.Length; i++) write(p + i * width, values[i]);
            return p;
        }
    }
}
