/*
 * Numbers fault and warning data kinds in three blocks starting at 0, 0x100 and 0x12c, with the
 * same four kinds in the same order within each block.
 */
namespace Core.Lib.Garrotro
{
    public enum FaultDataType
    {
        FaultBasicData = 0,
        FaultAuxDataIncluded,
        WarningBasicData,
        WarningAuxDataIncluded,

        FaultBasicDataList = 0x100,
        FaultAuxDataIncludedList = 0x101,
        WarningBasicDataList = 0x102,
        WarningAuxDataIncludedList = 0x103,

        FaultBasicDataAndTimeStampList = 0x12c,
        FaultAuxDataIncludedAndTimeStampList = 0x12d,
        WarningBasicDataAndTimeStampList = 0x12e,
        WarningAuxDataIncludedAndTimeStampList = 0x12f,
    }
}
