/*
 * Lists exporter kinds; Undefined comes first, so it is the default value.
 */
namespace EDSExporter
{
    public enum ExporterType
    {
        Undefined,
        CANOpen,
        DeviceNet,
        EtherCAT,
        PowerLink,
        EthernetIP,
        ControlNet,
        SREA01,
        SREA50,
    }
}
