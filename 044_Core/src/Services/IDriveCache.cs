/*
 * Declares a cache of drives keyed by channel and drive node. It can add one drive, look up or
 * test by that key, list all cached drives, flush, and refresh against a list of loaded drives.
 */
using Core.Lib.Interface;
using System.Collections.Generic;

namespace Core.Services
{
    public interface IDriveCache
    {
        void AddDriveToCache(IDeviceDrive drive);
        void Flush();
        List<IUiDrive> GetCachedDrives();
        IUiDrive GetDriveFromCache(int channel, int drivenode);
        bool IsDriveInCache(int channel, int drivenode);
        void RefreshCache(IList<IDeviceDrive> loadedDrives);
    }
}
