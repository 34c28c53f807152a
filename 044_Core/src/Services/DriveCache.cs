/*
 * Keeps UI drive wrappers built from device drives, keyed by channel and drive node. RefreshCache
 * runs a mark-and-sweep. It clears every entry's flag, then flags or adds each loaded drive, then
 * disposes and removes the entries left unflagged. Both add paths skip keys already present, so
 * each channel and node pair appears at most once.
 */
namespace Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Lib.Interface;

    public class DriveCache : IDriveCache
    {
        public DriveCache()
        {
            this.CachedDrives = new List<DriveCacheItem>();
        }

        private List<DriveCacheItem> CachedDrives { get; }

        public void AddDriveToCache(IDeviceDrive drive)
        {
            if (drive == null)
            {
                return;
            }

            if (this.IsDriveInCache(drive.Channel, drive.DriveNode))
            {
                return;
            }

            var newdc = new DriveCacheItem
                            {
                                Drive = new Drive(drive), IsLoadedInThisIteration = true
                            };

            this.CachedDrives.Add(newdc);
        }

        public void Flush()
        {
            // Entries are dropped without disposing their drives, unlike the removal during a
            // refresh.
            this.CachedDrives.Clear();
        }

        public List<IUiDrive> GetCachedDrives()
        {
            var cachedDrives = new List<IUiDrive>();

            if (this.CachedDrives.Count > 0)
            {
                // Returns a new list, so changing it leaves the cache as it was, though the drive
                // objects are shared.
                this.CachedDrives.ForEach(x => cachedDrives.Add(x.Drive));
            }

            return cachedDrives;
        }

        public IUiDrive GetDriveFromCache(int channel, int drivenode)
        {
            var tmpCached =
                this.CachedDrives.FirstOrDefault(x => x.Drive.Channel == channel && x.Drive.DriveNode == drivenode);

            // Null when no entry has this channel and node pair.
            return tmpCached?.Drive;
        }

        public bool IsDriveInCache(int channel, int drivenode)
        {
            return this.CachedDrives.Any(x => x.Drive.Channel == channel && x.Drive.DriveNode == drivenode);
        }

        /// <summary>Refreshes the cached drives.</summary>
        /// <param name="loadedDrives">List of loaded drives found in strategy.</param>
        public void RefreshCache(IList<IDeviceDrive> loadedDrives)
        {
            // A null list leaves the cache untouched. An empty list instead empties it, since no
            // entry gets flagged again.
            if (loadedDrives == null)
            {
                return;
            }

            // Every entry starts unflagged, so only drives matched or added below survive the
            // strip.
            this.CachedDrives.ForEach(x => x.IsLoadedInThisIteration = false);

            // Uheck wether CachedDrives contain loaded drives...
            foreach (var drive in loadedDrives)
            {
                // For example, a loaded drive on channel 1, node 3 flags the existing entry with
                // that pair, or gets a new entry already flagged.
                var isAlreadyCached =
                    this.CachedDrives.FirstOrDefault(
                        x => x.Drive.Channel == drive.Channel && x.Drive.DriveNode == drive.DriveNode);

                if (isAlreadyCached == null)
                {
                    this.CachedDrives.Add(
                        new DriveCacheItem() { Drive = new Drive(drive), IsLoadedInThisIteration = true });
                }
                else
                {
                    isAlreadyCached.IsLoadedInThisIteration = true;
                }
            }

            this.StripNotLoadedDrivesFromCache();
        }

        private void StripNotLoadedDrivesFromCache()
        {
            // Unflagged entries are collected first so they can be disposed before they are
            // removed.
            var toRemove = this.CachedDrives.Where(x => !x.IsLoadedInThisIteration).ToList();
            toRemove.ForEach(
                x =>
                    {
                        if (x.Drive is IDisposable dispose)
                        {
                            dispose.Dispose();
                        }
                    });

            this.CachedDrives.RemoveAll(x => !x.IsLoadedInThisIteration);
        }
    }
}
