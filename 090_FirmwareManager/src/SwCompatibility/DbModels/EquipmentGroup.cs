/*
 * Equipment categories; GetCompatibles in the compatibility reader takes one of these to filter
 * its results.
 */
namespace FirmwareManager.SwCompatibility.DbModels
{
    public enum EquipmentGroup
    {
        ControlUnit,
        ControlPanel,
        SafetyModule,
        EncoderModule,
        FieldbusModule,
        IOExtensionModule,
        RemoteMonitoring,
        ControlBoard,
        MemoryUnit
    }
}
