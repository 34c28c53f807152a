/*
 * Control unit families, in the same order as ControlBoardFamily, with Unknown as zero.
 */
namespace Core.Lib.BaseClass
{
    public enum ControlUnitFamily
    {
        Unknown,
        BCU,
        CCU,
        ZCU,
        CU
    }
}
