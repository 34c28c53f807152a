/*
 * Supplies an in-memory language list that the constructor fills with one English entry, serving
 * as both a language source and a loader. No member changes the list after construction, since
 * load, add, remove and commit do nothing.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Services
{
    /// <summary>
    ///     Represents a configpkg languages stored in the memory.
    /// </summary>
    public class DefaultConfigpkgLanguagesSource : IConfigpkgLanguageSource, IConfigpkgLanguageLoader
    {
        private readonly List<ConfigpkgLanguageSourceItem> _configpkgLanguageSourceItems;

        public DefaultConfigpkgLanguagesSource()
        {
            // The list must exist before AddDefaultConfigpkgLanguages runs, or its Add call would
            // throw a NullReferenceException.
            _configpkgLanguageSourceItems = new List<ConfigpkgLanguageSourceItem>();

            AddDefaultConfigpkgLanguages();
        }

        public bool IsMultilanguageSource => false;

        public void CommitChanges()
        {
            // There is nothing to commit as changes are not supported.
        }

        public IEnumerable<ConfigpkgLanguageSourceItem> GetConfigpkgLanguageItems()
        {
            // Returns the backing list itself, not a copy.
            return _configpkgLanguageSourceItems;
        }

        /// <summary>
        /// Yields each item lazily, so callers of the interface get the items under the interface
        /// type and never see the concrete list.
        /// </summary>
        IEnumerable<IConfigpkgLanguageSourceItem> IConfigpkgLanguageSource.GetConfigpkgLanguageItems()
        {
            foreach (var item in _configpkgLanguageSourceItems)
            {
                yield return item;
            }
        }

        public IEnumerable<IConfigpkgLanguage> ListConfigpkgLanguages()
        {
            foreach (var item in GetConfigpkgLanguageItems())
            {
                // With the default content, this yields exactly one English language.
                yield return item.ConfigpkgLanguage;
            }
        }

        /// <summary>
        /// The url is ignored, because the constructor has already filled the list.
        /// </summary>
        public void Load(string url)
        {
        }

        public void Add(IConfigpkgLanguageSourceItem configpkgLanguage)
        {
            // Changes are not supported in the default source.
        }

        public void Remove(IConfigpkgLanguageSourceItem configpkgLanguage)
        {
            // Changes are not supported in the default source.
        }

        private void AddDefaultConfigpkgLanguages()
        {
            _configpkgLanguageSourceItems.Add(
                new ConfigpkgLanguageSourceItem(new ConfigpkgLanguage(ConfigpkgLanguageEnum.English, true)));            
        }
    }
}
