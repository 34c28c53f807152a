// Stand-in for DA_COMMLib (COM server that finds drives on the Ethernet, not served by NuGet): a plain
// scanner with no communication server behind it, so it finds no devices.
using System.Collections.Generic;

namespace DA_COMMLib
{
    public interface IEthDevice
    {
        string IPAsString { get; }
    }

    public class DaCommClass
    {
        public IReadOnlyList<IEthDevice> EthDevices => new IEthDevice[0];
    }
}
