/*
 * Exposes a fixed, read-only list of drive languages. The list holds either the single language
 * given to the constructor or, when that was null, a built-in English entry. The Add,
 * CommitChanges, Load, Remove and SetCurrentDriveLanguage members throw NotSupportedException, so
 * callers can only read from it.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class LanguageSettingsDriveLanguagesSource : IDriveLanguageSource, IDriveLanguageLoader
    {
        /// <summary>
        /// Stays null when the constructor receives a null language, which makes
        /// GetDriveLanguageItems fall back to the default entry.
        /// </summary>
        private readonly IEnumerable<IDriveLanguageSourceItem> _driveLanguageItems;

        public LanguageSettingsDriveLanguagesSource(IDriveLanguage driveLanguage)
        {
            if (driveLanguage != null)
            {
                _driveLanguageItems = new List<IDriveLanguageSourceItem> { new DriveLanguageSourceItem(driveLanguage) };
            }
        }

        public void Add(IDriveLanguageSourceItem paremeter)
        {
            throw new NotSupportedException();
        }
        public void CommitChanges()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IDriveLanguageSourceItem> GetDriveLanguageItems()
        {
            // With no stored item, the iterator returns a new English item each time it is
            // enumerated.
            return _driveLanguageItems ?? GetDefaultDriveLanguageItems();
        }

        public IEnumerable<IDriveLanguage> ListDriveLanguages()
        {
            // Deferred by yield, so the items are not read until the caller enumerates the result.
            foreach (var item in GetDriveLanguageItems())
            {
                yield return item.DriveLanguage;
            }
        }

        public void Load(string url)
        {
            throw new NotSupportedException();
        }

        public void Remove(IDriveLanguageSourceItem paremeter)
        {
            throw new NotSupportedException();
        }

        public bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<IDriveLanguageSourceItem> GetDefaultDriveLanguageItems()
        {
            yield return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
        }
    }
}
