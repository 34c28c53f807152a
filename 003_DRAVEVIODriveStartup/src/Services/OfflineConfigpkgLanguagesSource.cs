/*
 * Builds a fixed in-memory list of configuration-package languages when the object is constructed:
 * English first, then Chinese. The concrete item list, the interface-typed item view and the
 * language list all enumerate that one list in the same order. The loading and editing members
 * either do nothing or throw NotSupportedException, so this class adds no entries after
 * construction.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Services
{
	public class OfflineConfigpkgLanguagesSource : IConfigpkgLanguageSource, IConfigpkgLanguageLoader
	{
		protected readonly string chineseLanguageId;
		protected readonly string englishLanguageId;
		protected readonly string polishLanguageId;
		private readonly List<ConfigpkgLanguageSourceItem> _items;
		/// <summary>
		/// The three ids must be assigned before LoadBasicLanguages runs, because that method reads
		/// them.
		/// </summary>
		public OfflineConfigpkgLanguagesSource()
		{
			chineseLanguageId = LanguageHelper.ChinaId;
			englishLanguageId = LanguageHelper.USAId;
			polishLanguageId = LanguageHelper.PolandId;
			_items = new List<ConfigpkgLanguageSourceItem>();
			LoadBasicLanguages();
		}
		public void Add(ConfigpkgLanguageSourceItem paremeter)
		{
		}
		public void CommitChanges()
		{
		}
		public IEnumerable<ConfigpkgLanguageSourceItem> GetConfigpkgLanguageItems()
		{
			return _items;
		}
		/// <summary>
		/// Iterates lazily, so each enumeration re-reads _items and yields each item's language in
		/// list order.
		/// </summary>
		public IEnumerable<IConfigpkgLanguage> ListConfigpkgLanguages()
		{
			foreach (var configpkgLanguageSourceItem in GetConfigpkgLanguageItems())
			{
				var configpkgLanguage = configpkgLanguageSourceItem.ConfigpkgLanguage;
				{
					yield return configpkgLanguage;
				}
			}
		}
		public void Load(string url)
		{
		}
		public void Remove(ConfigpkgLanguageSourceItem dl)
		{
		}
		private void LoadBasicLanguages()
		{
			var english = LanguageHelper.GetCultureInfoById(englishLanguageId);
			// English uses the literal display name "English" and passes true, while Chinese below
			// uses its culture's NativeName and passes false.
			_items.Add(
				new ConfigpkgLanguageSourceItem(
					new ConfigpkgLanguage(
						ConfigpkgLanguageEnum.English,
						english.Name,
						"English",
						true,
						english.Name)));
			LanguageHelper.GetCultureInfoById(polishLanguageId);
			var chinese = LanguageHelper.GetCultureInfoById(chineseLanguageId);
			_items.Add(
					new ConfigpkgLanguageSourceItem(
						new ConfigpkgLanguage(
							ConfigpkgLanguageEnum.Chinese,
							chinese.Name,
							chinese.NativeName,
							false,
							chinese.Name)));
		}
		public bool IsMultilanguageSource => true;
		public void Add(IConfigpkgLanguageSourceItem configpkgLanguage)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// The explicit interface version yields the same items, upcast to the interface type.
		/// </summary>
		IEnumerable<IConfigpkgLanguageSourceItem> IConfigpkgLanguageSource.GetConfigpkgLanguageItems()
		{
			foreach (var configpkgLanguageSourceItem in _items)
			{
				yield return configpkgLanguageSourceItem;
			}
		}
		public void Remove(IConfigpkgLanguageSourceItem configpkgLanguage)
		{
			throw new NotSupportedException();
		}
	}
}
