/*
 * Records usage for one item identified by a key. A new item starts with zero uses this session,
 * and its last-use time is set to when it was created.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class RecentlyUsedItem
    {
        internal string Key { get; set; }
        public int CurrentSessionUseCount { get; internal set; }
        public DateTime LastUseDate { get; internal set; }

        public RecentlyUsedItem(string key)
        {
            Key = key;
            CurrentSessionUseCount = 0;
            LastUseDate = DateTime.Now;
        }
    }
}
