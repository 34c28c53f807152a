using System.Collections.Generic;
using System.Management;

namespace COMportFinder
{
    /// <summary>
    /// A serial port as Windows lists it among its plug-and-play devices, for example
    /// "USB Serial Port (COM3)".
    /// </summary>
    internal class COMportData
    {
        public string Description { get; private set; }

        /// <summary>
        /// Reads the working devices whose name carries a COM port through WMI on this machine.
        /// </summary>
        public static List<COMportData> GetCOMPortsData()
        {
            var ports = new List<COMportData>();
            ManagementScope scope = ProcessConnection.ConnectionScope(System.Environment.MachineName, ProcessConnection.ProcessConnectionOptions(), @"\root\CIMV2");
            var query = new ObjectQuery("SELECT Caption FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0 AND Caption LIKE '%(COM%'");
            using (var searcher = new ManagementObjectSearcher(scope, query))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    ports.Add(new COMportData { Description = device["Caption"] as string });
                }
            }
            return ports;
        }
    }
}
