/*
 * Keeps a dictionary from string ids to language source items and looks them up by id. Numbered
 * items are stored as passed, while unnumbered ones are rewrapped in a new item whose language
 * enum value comes from a counter. Keys are stored as given, but lookups trim the id first, and an
 * unknown id either throws or returns false.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    public class GarrotroDriveLanguageSourceItemTranslator : IDriveLanguageSourceItemTranslator
    {
        protected GarrotroDriveLanguageSourceItemComparer comparer;
        protected Dictionary<string, DRAVEVIO.DriveStartup.DriveConnectivity.Api.IDriveLanguageSourceItem> items;

        /// <summary>
        /// Cast to DriveLanguageEnum for each unnumbered item; it starts at 100 and moves only when
        /// an item is added, so the first gets 100 and the second 101.
        /// </summary>
        protected int nextUnnamberedId;

        public GarrotroDriveLanguageSourceItemTranslator()
        {
            comparer = new GarrotroDriveLanguageSourceItemComparer();
            items = new Dictionary<string, IDriveLanguageSourceItem>();
            nextUnnamberedId = 100;
        }

        /// <summary>
        /// Builds a new list on each call, so changing the returned list leaves the dictionary
        /// untouched.
        /// </summary>
        public IList<IDriveLanguageSourceItem> ListItems => items.Values.ToList<IDriveLanguageSourceItem>();

        public void RegisterNumbered(string id, IDriveLanguageSourceItem item)
        {
            if (items == null) return;
            // A repeated id or an already stored item is ignored without error, so the first
            // registration wins.
            if (items.ContainsKey(id)) return; 
            if (items.ContainsValue(item)) return;
            items.Add(id, item);
        }

        public void RegisterUnNumbered(string id, DRAVEVIO.DriveStartup.DriveConnectivity.Api.IDriveLanguageSourceItem item)
        {
            if(items == null) return;
            if(items.ContainsKey(id)) return;
            if(items.ContainsValue(item)) return;
            DriveLanguageSourceItem neu;
            // Copies Name, DisplayName and LanguageId from the given item, which is not stored
            // itself.
            neu = new DriveStartup.DriveConnectivity.DriveLanguageSourceItem(
                new DriveStartup.DriveConnectivity.DriveLanguage((DriveLanguageEnum)nextUnnamberedId++, item.Name, item.DisplayName, false, item.LanguageId));
            items.Add(id, neu);
        }

        public IDriveLanguageSourceItem TranslateById(string id)
        {
            if (id == null) id = String.Empty;
            // Null becomes empty so the whitespace check rejects it; the message shows the id
            // untrimmed.
            if (string.IsNullOrWhiteSpace(id) || !items.ContainsKey(id.Trim())) throw new GarrotroDriveLanguageSourceItemTranslatorException("Id " + id + " is not known");
            return items[id.Trim()];
        }

        public bool TryTranslateById(string id, out IDriveLanguageSourceItem item)
        {
            if (id == null) id = String.Empty;
            // Same test as TranslateById, but failure sets item to null and returns false instead
            // of throwing.
            if (string.IsNullOrWhiteSpace(id) || !items.ContainsKey(id.Trim()))
            {
                item = null;
                return  false;
            }
            item = items[id.Trim()];
            return true;
        }

        public IDriveLanguageSourceItem Translate(IDriveLanguageSourceItemTranslator item)
        {
            throw new NotSupportedException();
        }

        public IDriveLanguageSourceItemTranslator UnTranslate(IDriveLanguageSourceItemTranslator item)
        {
            throw new NotSupportedException();
        }
    }

    public class GarrotroDriveLanguageSourceItemTranslatorException : Exception
    {
        public GarrotroDriveLanguageSourceItemTranslatorException(string msg) : base(msg)
        {

        }
    }
}
