/*
 * Keeps an in-memory list of drive language items, seeded with English when constructed, and hands
 * it to callers. Add skips any item whose DriveLanguageEnum is already present, so each enum value
 * appears at most once; ListDriveLanguages walks the same list and yields each item's
 * DriveLanguage.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class ParametersExportFileDriveLanguagesSource : IDriveLanguageSource, IDriveLanguageLoader
    {
        private readonly IList<IDriveLanguageSourceItem> driveLanguageItems;

        public ParametersExportFileDriveLanguagesSource()
        {
            driveLanguageItems = new List<IDriveLanguageSourceItem>();

            // Because English is seeded here, a later Add of another English item is ignored and
            // the seeded one stays.
            AddEnglishLanguage();
        }

        public void Add(IDriveLanguageSourceItem language)
        {
            // Duplicates are judged by enum value alone, so the first item added for a language
            // wins.
            if (driveLanguageItems.Any(q => q.DriveLanguageEnum == language.DriveLanguageEnum))
            {
                return;
            }

            driveLanguageItems.Add(language);
        }

        public void CommitChanges()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IDriveLanguageSourceItem> GetDriveLanguageItems()
        {
            // This returns the live list, not a copy, so later Add calls show up through any
            // reference already handed out.
            return driveLanguageItems;
        }

        public IEnumerable<IDriveLanguage> ListDriveLanguages()
        {
            foreach (var driveLanguage in this.GetDriveLanguageItems())
            {
                // As an iterator, this runs only when enumerated, reading the list as it is at
                // that moment.
                yield return driveLanguage.DriveLanguage;
            }
        }

        public void Load(string url)
        {
            throw new NotImplementedException();
        }

        public void Remove(IDriveLanguageSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        public bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage)
        {
            throw new NotImplementedException();
        }

        private void AddEnglishLanguage()
        {
            driveLanguageItems.Add(new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true)));
        }
    }
}
