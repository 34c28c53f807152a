namespace Core.Lib.OperatingSystem
{
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        /// <summary>
        /// WinINet's connection state query; a missing DLL throws at the first call.
        /// </summary>
        [DllImport("wininet.dll")]
        internal static extern bool InternetGetConnectedState(out int description, int reservedValue);
    }
}
