/*
 * Internal cache entry that pairs a drive with a flag marking whether it was loaded in the current
 * iteration.
 */
using Core.Lib.Interface;

namespace Core.Services
{
    internal interface IDriveCacheItem
    {
        IUiDrive Drive { get; set; }

        bool IsLoadedInThisIteration { get; set; }
    }
}
