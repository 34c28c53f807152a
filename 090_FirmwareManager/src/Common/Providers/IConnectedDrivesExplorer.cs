using Core.Lib.SerialPorts;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace FirmwareManager.Common.Providers
{
    /// <summary>
    /// Represents the capability of discovering all drives connected to the instrument 
    /// </summary>
    public interface IConnectedDrivesExplorer
    {
        /// <summary>
        /// Discovers all drives connected to the instrument 
        /// </summary>
        /// <returns>All discovered drives</returns>
        Task<List<SerialPortDevice>> DiscoverDrivesAsync();
    }
}
