/*
 * Enumerates EDS data type codes with explicit, non-sequential values, so the numeric values, not
 * declaration order, identify each member.
 */
namespace EDSExporter
{
    public enum EDSDataType
    {
        Signed16bitOnly = 1,
        Unsigned16bitOnly = 2,

        UnsignedIntNoFloat = 8,
        SignedIntNoFloat = 4,
        SignedIntWith16bitSupportNoFloat = 5,
        UnsignedIntWith16BitSupportNoFloat = 10,
        SignedInt32 = 20,
        SignedIntWith16bitSupport = 21,
        UnsignedInt32 = 24,
        UnsignedIntWith16BitSupport = 26,
    }
}
