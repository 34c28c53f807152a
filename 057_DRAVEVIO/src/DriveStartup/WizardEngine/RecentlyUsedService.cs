using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;


namespace DRAVEVIO.DriveStartup.WizardEngine
{
    
    /// <summary>
    /// Keeps the most recent use per key, persisted in user, domain and assembly scoped isolated
    /// storage.
    /// </summary>
    public class RecentlyUsedService<T> : IRecentlyUsedService<T>
    {
        private readonly string _persistentStorageFileName;
        private readonly Dictionary<string, RecentlyUsedItem> _itemsTable;
        private readonly Func<T, string> _keySelector;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IRecentlyUsedPolicy _policy;
        private DateTime _lastStamp;

       
        public RecentlyUsedService(Func<T, string> keySelector, IRecentlyUsedPolicy policy, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            
            // the keySelector is needed to find the previously used item in the stored strings
            new { keySelector, policy }.CheckNotNull();
            
            _keySelector = keySelector;
            _policy = policy;
            _itemsTable = new Dictionary<string, RecentlyUsedItem>();
            // Seeding with the creation time means every stamp generated later is later than this
            // moment, even if the clock goes back.
            _lastStamp = DateTime.Now;

            // The file name depends only on the type name, so services for two generic types that
            // share a simple name in different namespaces would use the same file.
            _persistentStorageFileName = typeof(T).Name + ".txt";

            
            
            // GetFileNames with the exact name returns at most that one file, or an empty array on
            // first run, in which case the table starts empty.
            string[] files = GetIsolatedStore().GetFileNames(_persistentStorageFileName);
            if(files.IsNotEmpty())
            {
                // there must one file only
                LoadItems(files.First());
            }
        }


        public IEnumerable<string> ItemKeys
        {
        	// Items come back in the order chosen by the policy, not in the dictionary's order.
        	get { return _policy.Apply(_itemsTable.Values).Select(mruItem => mruItem.Key); }
        }

        /// <summary>
        /// Stamps are used to order the recently used items. They are based on DateTime.Now, but if two or more
        /// items are inserted during a session within the resolution of the timer, the stamp is moved one tick
        /// past the last one.
        ///
        /// This method returns a unique stamp after this service was created
        /// </summary>
        public DateTime GenerateUniqueStamp()
        {
            DateTime stamp = DateTime.Now;

            // DateTime.Now can return the same value for calls close together, and it can also
            // move backwards when the clock changes. Either way the new stamp becomes one tick
            // past the last one, so stamps handed out by this instance strictly increase. For
            // example, two uses at 10:00:00.0000000 get that time and 10:00:00.0000001.
            if (stamp <= _lastStamp)  // two or more items are inserted too fast so they collide
            {                         // in the same moment
                stamp = _lastStamp.AddTicks(1);
            }

            _lastStamp = stamp;

            return stamp;
        }

        public void NofifyItemUsed(T item)
        {
            new { item }.CheckNotNull();
            string itemKey = _keySelector(item);

            // get or create
            RecentlyUsedItem recentlyUsedItem;
            _itemsTable.TryGetValue(itemKey, out recentlyUsedItem);
            if (recentlyUsedItem == null)
            {
                recentlyUsedItem = new RecentlyUsedItem(itemKey);
                _itemsTable.Add(itemKey, recentlyUsedItem);
            }

            // update
            recentlyUsedItem.CurrentSessionUseCount++;
            recentlyUsedItem.LastUseDate = GenerateUniqueStamp();

            // do it right now to have updated data in case another instance of wizard runs in this moment
            try
            {
                // Save failures are logged and swallowed. The in-memory table keeps the new use
                // even when the file was not written.
                Save();    
            }
            catch (Exception ex)
            {
                _loggerManager.LogError(ex, "Review - evvitix: fix this exception appropiraly so the user might know it failed or this.");
            }
        }


        public void Save()
        {
            IsolatedStorageFile store = GetIsolatedStore();
            // FileMode.Create truncates the existing file, so every save rewrites the full list in
            // the order the policy returns.
            using (var output = new IsolatedStorageFileStream(_persistentStorageFileName, FileMode.Create, store))
            using (var output_stream = new StreamWriter(output))
            {
                foreach (RecentlyUsedItem mruItem in _policy.Apply(_itemsTable.Values))
                {
                    SaveItem(output_stream, mruItem);
                }
            }
        }


        #region Save/Load Item to serializing storage


        private static void SaveItem(StreamWriter output, RecentlyUsedItem mruItem)
        {
            output.WriteLine("{0}\t{1}", mruItem.Key, mruItem.LastUseDate);
        }

        private static bool TryLoadItem(string source, out string key, out DateTime lastUseDate)
        {
            
            string[] parts = source.Split(new[] { '\t' });

            // Only a line with exactly one tab splits into two parts, so a key that contains a tab
            // fails here and is skipped. The date text comes from the default DateTime formatting
            // used on save, so both sides depend on the current culture.
            if(parts.Length != 2 || !DateTime.TryParse(parts[1], out lastUseDate))
            {
                key = string.Empty;
                lastUseDate = DateTime.MinValue;

                return false;
            }

            key = parts[0];

            return true;
        }


        #endregion

        
        private IsolatedStorageFile GetIsolatedStore()
        {
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User
                | IsolatedStorageScope.Domain
                | IsolatedStorageScope.Assembly, null, null);
        }

        private void LoadItems(string fileName)
        {
            using (var file_stream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate))
            using (var time_stamp_file = new StreamReader(file_stream))
            {
                while (!time_stamp_file.EndOfStream)
                {
                    // Items are loaded one by one: a broken item is logged and skipped,
                    // the loading goes on with the next one.
                    LoadItem(time_stamp_file.ReadLine());
                }
            }
        }

        private void LoadItem(string source)
        {
            string key;
            DateTime lastUseDate;

            if (!TryLoadItem(source, out key, out lastUseDate))
            {
                _loggerManager.LogErrorFormat("Time-stamps cannot be parsed: {0}. Please check the file: {1}",
                source, _persistentStorageFileName);
                return;
            }

            // A later line with the same key replaces the earlier one, so a duplicated key keeps
            // the last date in the file. The session use count starts again at zero.
            _itemsTable[key] = new RecentlyUsedItem(key)
                                    {
                                        LastUseDate = lastUseDate
                                    };
        }
    }
}
