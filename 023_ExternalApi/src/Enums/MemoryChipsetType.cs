/*
 * Memory chipset kinds for drive properties; Unknown is last, with value 3.
 */
namespace ExternalApi.Enums
{
    public enum MemoryChipsetType
    {
        Macronix,
        Winbond,
        Winbond_FB14,
        Unknown
    }
}
