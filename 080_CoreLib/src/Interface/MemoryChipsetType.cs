/*
 * Chipset kinds returned by GetMemoryChipsetType. Unknown is 3, and the zero default is Macronix.
 */
namespace Core.Lib.Interface
{
    public enum MemoryChipsetType
    {
        Macronix,
        Winbond,
        Winbond_FB14,
        Unknown
    }
}
