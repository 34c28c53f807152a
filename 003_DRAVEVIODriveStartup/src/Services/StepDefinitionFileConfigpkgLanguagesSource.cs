/*
 * Keeps an in-memory list of configpkg language items that starts with English as the only
 * default, and exposes it as items or as bare languages. Add and Remove edit that list and restore
 * a single default after each change. Load and CommitChanges do nothing, so the list lasts only as
 * long as this object.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Services
{
	public class StepDefinitionFileConfigpkgLanguagesSource : IConfigpkgLanguageSource, IConfigpkgLanguageLoader
	{
		private readonly List<IConfigpkgLanguageSourceItem> configpkgLanguageSourceItem;

		public StepDefinitionFileConfigpkgLanguagesSource()
		{
			configpkgLanguageSourceItem = new List<IConfigpkgLanguageSourceItem>();
			// Seeding English as default means the list is never empty and starts with exactly one
			// default.
			configpkgLanguageSourceItem.Add(new ConfigpkgLanguageSourceItem(new ConfigpkgLanguage(ConfigpkgLanguageEnum.English, true)));
		}

		public void CommitChanges()
		{
		}

		public IEnumerable<IConfigpkgLanguageSourceItem> GetConfigpkgLanguageItems()
		{
			return configpkgLanguageSourceItem;
		}

		public IEnumerable<IConfigpkgLanguage> ListConfigpkgLanguages()
		{
			foreach (IConfigpkgLanguageSourceItem item in GetConfigpkgLanguageItems())
			{
				yield return item.ConfigpkgLanguage;
			}
		}

		public void Load(string url)
		{
		}

		#region multi-language modification

		/// <inheritdoc />
		public bool IsMultilanguageSource => true;

		/// <inheritdoc />
		public void Add(IConfigpkgLanguageSourceItem configpkgLanguage)
		{
			// Clearing the other flags first leaves a new default item as the only default.
			if (configpkgLanguage.IsConfigpkgDefault)
			{
				configpkgLanguageSourceItem.ForEach(x => x.IsConfigpkgDefault = false);
			}

			configpkgLanguageSourceItem.Add(configpkgLanguage);

			// This covers a non-default item added to a list with no default: the first item with
			// the added language then becomes the default.
			if (configpkgLanguageSourceItem.Where(x => x.IsConfigpkgDefault).Count() != 1)
			{
				configpkgLanguageSourceItem.ForEach(x => x.IsConfigpkgDefault = false);
				configpkgLanguageSourceItem.Where(x => x.ConfigpkgLanguageEnum == configpkgLanguage.ConfigpkgLanguageEnum).First().IsConfigpkgDefault = true;
			}
		}

		/// <inheritdoc />
		public void Remove(IConfigpkgLanguageSourceItem configpkgLanguage)
		{
			// With one item left nothing is removed, and English items are never removed.
			if (configpkgLanguageSourceItem.Count > 1)
			{
				if (configpkgLanguage.ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English)
				{
					return;
				}

				configpkgLanguageSourceItem.Remove(configpkgLanguage);

				// Removing the default item leaves no default, so English becomes the default
				// again.
				if (configpkgLanguageSourceItem.Where(x => x.IsConfigpkgDefault).Count() != 1)
				{
					configpkgLanguageSourceItem.ForEach(x => x.IsConfigpkgDefault = false);
					configpkgLanguageSourceItem.Where(x => x.ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.English).First().IsConfigpkgDefault = true;
				}
			}
		}

		/// <summary>
		/// Yielding items one by one means callers using the interface get a sequence rather than
		/// the list itself.
		/// </summary>
		IEnumerable<IConfigpkgLanguageSourceItem> IConfigpkgLanguageSource.GetConfigpkgLanguageItems()
		{
			foreach (var item in configpkgLanguageSourceItem)
			{
				yield return item;
			}
		}

		#endregion multi-language modification
	}
}
