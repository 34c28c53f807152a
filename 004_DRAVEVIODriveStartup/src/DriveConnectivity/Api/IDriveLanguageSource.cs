/*
 * Source of drive languages that is also a loader, so items can come from Load with a URL. Items
 * are then listed, added, removed, marked current and committed.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Represents the source of drive languages
    /// </summary>
    public interface IDriveLanguageSource : IDriveLanguageLoader
    {
        void Add(IDriveLanguageSourceItem driveLanguage);

        void CommitChanges();

        IEnumerable<IDriveLanguageSourceItem> GetDriveLanguageItems();

        bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage);

        void Remove(IDriveLanguageSourceItem driveLanguage);
    }
}
