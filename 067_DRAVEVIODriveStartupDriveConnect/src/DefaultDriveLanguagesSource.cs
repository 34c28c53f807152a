/*
 * Holds an in-memory list of drive language items, filled once in the constructor with a single
 * English entry. Callers read it either through the public GetDriveLanguageItems, which hands back
 * the list instance itself, or through the explicit interface version, which yields the items one
 * at a time. ListDriveLanguages builds on the public version and maps each item to its language.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;

#endregion

namespace DRAVEVIO.DriveStartup.DriveConnectivity {
    public class DefaultDriveLanguagesSource : IDriveLanguageSource, IDriveLanguageLoader {
        /// <summary>
        /// This list is the only state. It is created in the constructor before
        /// AddInternalLanguages runs, because that method appends to it and would hit a null list
        /// if called first.
        /// </summary>
        private readonly List<IDriveLanguageSourceItem> driveLanguages;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultDriveLanguagesSource() {
            driveLanguages = new List<IDriveLanguageSourceItem>();
            //ADD INTERNAL LANGUAGES
            AddInternalLanguages();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(DriveLanguageSourceItem paremeter) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommitChanges() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IDriveLanguageSourceItem> GetDriveLanguageItems() {
            // Returns the same list object, not a copy, so any later additions to driveLanguages
            // show up in what callers already hold.
            return driveLanguages;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IDriveLanguage> ListDriveLanguages() {
            // Deferred: nothing runs until the result is enumerated, and changing the list
            // mid-enumeration makes List's enumerator throw InvalidOperationException.
            foreach (IDriveLanguageSourceItem _item in GetDriveLanguageItems()) {
                yield return _item.DriveLanguage;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(string url) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(DriveLanguageSourceItem dl) {
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Each call appends another English entry, so calling it twice would leave a duplicate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddInternalLanguages() {
            // ENGLISH
            driveLanguages.Add(
                new DriveLanguageSourceItem(
                    new DriveLanguage(DriveLanguageEnum.EN, true)
                )
            );
        }

        #endregion

        #region IDriveLanguageSource

        /// <exception cref="NotImplementedException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IDriveLanguageSourceItem driveLanguage) {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<IDriveLanguageSourceItem> IDriveLanguageSource.GetDriveLanguageItems() {
            // Yielding wraps the list in an iterator, so callers using the interface cannot reach
            // the list itself.
            foreach (IDriveLanguageSourceItem _item in driveLanguages) {
                yield return _item;
            }
        }

        /// <exception cref="NotImplementedException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(IDriveLanguageSourceItem driveLanguage) {
            throw new NotImplementedException();
        }

        /// <exception cref="NotImplementedException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage) {
            throw new NotImplementedException();
        }

        #endregion
    }
}
