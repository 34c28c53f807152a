/*
 * Builds a fixed list of application languages once, in the constructor, from the cultures
 * LanguageHelper reports, and exposes it through the language source and loader interfaces.
 * LoadLanguages flags the entry matching the thread's current UI culture. If no entry matches, it
 * instead sets IsApplicationDefault on the entry for the helper's default culture. The enumeration
 * methods read that list, and the interface-typed Add and Remove overloads throw
 * NotSupportedException.
 */
using System;

using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Services
{
    public class ResourcesApplicationLanguagesSource : IApplicationLanguageSource, IApplicationLanguageLoader
    {
        /// <summary>
        /// Only LoadLanguages adds to this list, during construction, and every enumeration method
        /// reads it.
        /// </summary>
        private readonly List<ApplicationLanguageSourceItem> _items;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourcesApplicationLanguagesSource()
        {
            _items = new List<ApplicationLanguageSourceItem>();
            LoadLanguages();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(ApplicationLanguageSourceItem paremeter)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommitChanges()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ApplicationLanguageSourceItem> GetApplicationLanguageItems()
        {
            // Returns the list instance itself, not a copy.
            return _items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IApplicationLanguage> ListApplicationLanguages()
        {

            // Runs only when the caller enumerates, yielding each item's ApplicationLanguage in
            // list order.
            foreach (var applicationLanguage in GetApplicationLanguageItems())
            {
                yield return applicationLanguage.ApplicationLanguage;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(string url)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(ApplicationLanguageSourceItem dl)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLanguages()
        {
            CultureInfo defaultCulture = null;
            var currentCulture = Thread.CurrentThread.CurrentUICulture;
            bool doesCurrentCultureAvailable = false;
            foreach (var cultureInfo in LanguageHelper.GetAvailableCultureInfos())
            {
                // Reset on every pass so that only the matching item gets true as the second
                // constructor argument.
                doesCurrentCultureAvailable = false;

                // Matching is by LCID, and only the first hit counts; a UI culture with LCID 1031
                // flags the first available culture whose LCID is 1031.
                if (defaultCulture == null && currentCulture.LCID == cultureInfo.LCID)
                {
                    defaultCulture = cultureInfo;
                    doesCurrentCultureAvailable = true;
                }

                _items.Add(new ApplicationLanguageSourceItem(new ApplicationLanguage(cultureInfo, doesCurrentCultureAvailable)));
            }

            // A UI-culture match skips the default-culture fallback.
            if (defaultCulture != null)
                return;

            defaultCulture = LanguageHelper.GetDefaultCultureInfo();

            foreach (var applicationLanguageSourceItem in _items)
            {
                // Only the first item with the default culture's LCID is marked, and if none
                // matches, no item is marked.
                if (applicationLanguageSourceItem.CultureInfo.LCID != defaultCulture.LCID)
                    continue;

                applicationLanguageSourceItem.IsApplicationDefault = true;
                return;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IApplicationLanguageSourceItem applicationLanguage)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<IApplicationLanguageSourceItem> IApplicationLanguageSource.GetApplicationLanguageItems()
        {
            // Yields items one at a time, so this interface view hands out an iterator rather than
            // the list.
            foreach (var l in _items)
            {
                yield return l;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(IApplicationLanguageSourceItem applicationLanguage)
        {
            throw new NotSupportedException();
        }
    }
}
