using System;
using System.Runtime.InteropServices;
using OpcRcw.Da;
using Core.Properties;


namespace Core.Modules.OpcServer.Wrapper
{
    public class ServerStatus
    {
         public ServerStatus()
        {
        }

         /// <summary>
         /// Takes ownership of the unmanaged OPCSERVERSTATUS block returned by the server and frees
         /// it before returning, so statusPtr must not be used or freed again by the caller.
         /// </summary>
         internal ServerStatus(IntPtr statusPtr)
        {
            OPCSERVERSTATUS status = new OPCSERVERSTATUS();

            // Copies the structure into managed memory first; the fields read below stay valid
            // after the native block is destroyed.
            status = (OPCSERVERSTATUS)Marshal.PtrToStructure(statusPtr, typeof(OPCSERVERSTATUS));
            VendorInfo = status.szVendorInfo;
            ProductVersion = string.Format(Resources.ServerVersionFormat, status.wMajorVersion, status.wMinorVersion, status.wBuildNumber);
            State = status.dwServerState.ToString();
            StartTime = FileTimeToDateTime(status.ftStartTime.dwHighDateTime, status.ftStartTime.dwLowDateTime);
            CurrentTime = FileTimeToDateTime(status.ftCurrentTime.dwHighDateTime, status.ftCurrentTime.dwLowDateTime);
            LastUpdateTime = FileTimeToDateTime(status.ftLastUpdateTime.dwHighDateTime, status.ftLastUpdateTime.dwLowDateTime);
            // DestroyStructure releases the strings held inside the structure, then FreeCoTaskMem
            // releases the block itself; reversing the order would leak the inner strings.
            Marshal.DestroyStructure(statusPtr, typeof(OPCSERVERSTATUS));
            Marshal.FreeCoTaskMem(statusPtr);
        }

        private static DateTime FileTimeToDateTime(int high, int low)
        {
            long fileTime = ((long)high << 32) | (uint)low;
            return DateTime.FromFileTime(fileTime);
        }
        /// <summary>
        /// Gets and sets a string specifying the vendor of the OPC server
        /// and possibly the server name.
        /// </summary>
        public string VendorInfo { get; set; }

        /// <summary>
        /// Gets and sets the build number of the major release. This value
        /// identifies the major product release.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets and sets the time that the OPC server started running.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets and sets the current time recognized by the OPC server.
        /// </summary>
        public DateTime CurrentTime { get; set; }

        /// <summary>
        /// Gets and set the last time of update.  If this data has not been
        /// refreshed, the value for DateTime may not be reliable.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Gets and sets the current state of the OPC server.
        /// </summary>
        public string State { get; set; }
    }
}
