/*
 * Equipment kinds that compatibility lookups filter by, as passed to GetCompatibles.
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
