/*
 * DoScan copies the Ethernet devices reported by a new DaCommClass instance into the bindable list
 * that Devices exposes.
 */
namespace EthernetScannerTool
{
    using DA_COMMLib;
    using System.ComponentModel;

    public class EthScan : DaCommClass
    {
        private BindingList<IEthDevice> devices = new BindingList<IEthDevice>();

        public BindingList<IEthDevice> Devices
        {
            get
            {
                if (devices == null)
                {
                    DoScan();
                }

                return devices;
            }
            
        }

        public void DoScan()
        {
            var ethScan = new DaCommClass().EthDevices;
            // Clearing first makes each rescan replace earlier entries instead of appending
            // duplicates.
            devices.Clear();

            for (var i = 0; i < ethScan.Count; i++)
            {
                devices.Add(ethScan[i]);
            }
        }
    }
}
