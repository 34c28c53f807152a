/*
 * Pairs a cached drive with a flag showing whether the latest refresh saw it.
 */
namespace Core.Services
{
    using Core.Lib.Interface;

    internal class DriveCacheItem : IDriveCacheItem
    {
        public DriveCacheItem()
        {
        }

        public IUiDrive Drive { get; set; }

        public bool IsLoadedInThisIteration { get; set; }
    }
}
