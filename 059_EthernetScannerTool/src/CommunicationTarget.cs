/*
 * Names two communication targets: a COM port and an Ethernet port.
 */
namespace EthernetScannerTool
{
    public enum CommunicationTarget
    {
        COMport,
        EthPort
    }
}
