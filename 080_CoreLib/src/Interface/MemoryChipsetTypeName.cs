/*
 * String constants for memory chip vendor prefixes and one full part name, in a class that cannot
 * be instantiated.
 */
namespace Core.Lib.Interface
{
    public sealed class MemoryChipsetTypeName
    {
        public const string MEMORY_WINBOND_PREFIX = "W";

        public const string MEMORY_WINBOND_FB14 = "W25Q128FV";

        public const string MEMORY_MACRONIX_PREFIX = "MX";

        private MemoryChipsetTypeName()
        {
        }
    }
}
