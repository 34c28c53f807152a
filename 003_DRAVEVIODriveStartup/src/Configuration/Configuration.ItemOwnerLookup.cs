/*
 * Turns configuration options into configuration items and keeps dependent items in step with
 * changed ones. Each option is matched against this configuration, and its related values are
 * built into items through the items factory. The items are then grouped by name and merged: the
 * last non-empty value for a name is added, and when a name has only empty values a downloaded
 * item with that name is removed. When an item changes, the dependency graph is walked from that
 * item and every reached item is set to the changed value.
 */
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Configuration.Items;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Configuration
{
	public class Configuration : ConfigurationBase
	{
		/// <summary>
		/// True only while dependency propagation runs, so the Set calls made during traversal
		/// cannot start another propagation.
		/// </summary>
		private bool m_isUpdatingDependentItems;

		public IWizardMessageLogger MessageLogger { get; set; }

		/// <summary>
		/// When null, changes are not propagated to dependent items.
		/// </summary>
		internal Graph<string> ConfigItemDependencyGraph { private get; set; }

		protected override void OnConfigurationChanged(ConfigurationChangedEventArgs e)
		{
			if (!m_isUpdatingDependentItems && ConfigItemDependencyGraph != null)
			{
				m_isUpdatingDependentItems = true;
				// Items without a vertex in the graph have no dependents, so nothing beyond the
				// base notification happens.
				if (ConfigItemDependencyGraph.TryGetVertex(e.Item.Name, out Vertex<string> vertex))
				{
					ConfigItemDependencyGraph.Traverse(vertex, itemName =>
					{
						Set(itemName, e.Item.Value);
					});
				}
				m_isUpdatingDependentItems = false;
			}
			base.OnConfigurationChanged(e);
		}

		private IWizardStep TopStep { get { return NavigationService.CurrentStep; } }

		/// <summary>
		/// Uses the last option with the given identifier and matches it against the current
		/// configuration. For each item name it keeps the last non-empty value. For example,
		/// related values A="", A="5", B="x" give "5" for item "A". Returns an empty string if the
		/// option or a matching name is missing.
		/// </summary>
		public string GetInitialValue(string item, string optionIdentyfier)
		{
			m_loggerManager.DebugLog("Could not find related item " + item);

			ConfigurationOption opt = ConfigurationOptionsProvider.ListOptions<ConfigurationOption>().LastOrDefault(e => e.Identyfier == optionIdentyfier);
			if (opt == null)
			{
				return String.Empty;
			}

			foreach (var itemGroup in GetItemsOfConfigurationOptions(new[] { opt }).GroupBy(c => c.Name))
			{
				var relatedItem = itemGroup.LastOrDefault(c => c.Value.IsNotNullAndNotEmpty());
				if (relatedItem != null && relatedItem.Name == item)
				{
					return relatedItem.Value;
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// For given config options find all related items and add them to the configuration
		/// </summary>
		/// <param name="optionsToProcess"></param>
		public void ProcessConfigurationOptions(IEnumerable<ConfigurationOption> optionsToProcess)
		{
			var configurationItems = GetItemsOfConfigurationOptions(optionsToProcess);
			AddConfigurationItems(configurationItems);
		}

		public void ProcessConfigurationOptionsByIdentyfier(IEnumerable<ConfigurationOption> optionsToProcess)
		{
			var configurationItems = GetItemsOfConfigurationOptionsByOptionIdentyfier(optionsToProcess);
			AddConfigurationItems(configurationItems);
		}

		/// <summary>
		/// A null or empty array processes every option. Names that cannot be resolved are reported
		/// and then dropped by NotNull.
		/// </summary>
		public override void UpdateConfiguration(params string[] optionNames)
		{
			if (optionNames?.Any() ?? false)
			{
				ProcessConfigurationOptions(optionNames.Select(ConfiugrationOptionByIdName).NotNull());
			}
			else
			{
				ProcessConfigurationOptions(ConfigurationOptionsProvider.ListOptions<ConfigurationOption>());
			}
		}

		public override void UpdateStepConfiguration()
		{
			if (TopStep == null)
			{
				return;
			}

			// A destroyed step is skipped like a missing one, so no items are added on its behalf.
			if (TopStep.IsDestroyed)//MessageStrip subscription error after unsubscrtipion
			{
				return;
			}
			// Processes only combination options that have an element matching the identifier of
			// at least one component of the current step in Edit mode.
			ProcessConfigurationOptions(ConfigurationOptionsProvider.ListOptions<ConfigurationOptionCombination>().Where(option => TopStep.ConfigurableComponents.Where(c => c.Mode == ControlMode.Edit).Any(c => option.Elements.Contains(c.Identyfier))).OfType<ConfigurationOption>());
		}

		/// <summary>
		/// Returns the wizard component that should be the owner of the given item
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected override IWizardStep GetConfiguratinItemOwner(ConfigurationItem item)
		{
			// The item's own owner is used only when no step is current. Otherwise the current
			// step owns the item, and the result is null if both are null.
			if (TopStep == null && item.Owner != null)
			{
				return (IWizardStep)item.Owner;
			}
			else
			{
				return TopStep;
			}
		}

		/// <summary>
		/// Process the given configuration options and returns related Configuration items
		/// </summary>
		/// <param name="optionsToProcess"></param>
		/// <returns></returns>
		private IEnumerable<ConfigurationItem> GetItemsOfConfigurationOptions(IEnumerable<ConfigurationOption> optionsToProcess)
		{
			List<ConfigurationItem> items = new List<ConfigurationItem>();
			foreach (var option in optionsToProcess)
			{
				try
				{
					// Downloaded copies RemoveIfEmpty, so AddConfigurationItems can later remove
					// the item when no value is supplied.
					IEnumerable<ConfigurationItem> matchedItems = option.Match(this).RelatedItems.Select(optionValue =>
					{
						var configurationItem = ItemsFactory.CreateItem(optionValue.Name, optionValue.Value) as ConfigurationItem;
						configurationItem.Downloaded = optionValue.RemoveIfEmpty;
						return configurationItem;
					});
					items.AddRange(matchedItems);
				}
				catch (ConfigurationMatchingException e)
				{
					MessageLogger.AddError(e.Message);
					m_loggerManager.LogError(e.Message);
				}
			}
			return items;
		}

		private IEnumerable<ConfigurationItem> GetItemsOfConfigurationOptionsByOptionIdentyfier(IEnumerable<ConfigurationOption> optionsToProcess)
		{
			List<ConfigurationItem> items = new List<ConfigurationItem>();
			foreach (var option in optionsToProcess)
			{
				try
				{
					ConfigurationOptionValue selected = option.MatchByIdentyfier(this);
					// Uses the possible value equal to the selected one. If there is none, First
					// throws, and the general handler below logs all option identifiers and
					// rethrows.
					IEnumerable<ConfigurationItem> matchedItems = option.PosibleValues.First(optionValue => optionValue.Value == selected.Value).RelatedItems.Select(optionValue =>
					{
						var configurationItem = ItemsFactory.CreateItem(optionValue.Name, optionValue.Value) as ConfigurationItem;
						configurationItem.Downloaded = optionValue.RemoveIfEmpty;
						return configurationItem;
					});
					items.AddRange(matchedItems);
				}
				catch (ConfigurationMatchingException e)
				{
					MessageLogger.AddError(e.Message);
					m_loggerManager.LogError(e.Message);
				}
				catch (Exception e)
				{
					var opts = String.Join(",", optionsToProcess.Select(o => o.Identyfier).ToArray());
					m_loggerManager.LogError(e, "Exception occurred when processing configurations:" + opts);
					throw;
				}
			}
			return items;
		}

		/// <summary>
		/// Adds configuration items to configuration, taking into account this cases:
		/// -If value is not set the related downloaded item will be removed from configuration
		/// -If the item is not existing but is downloaded it wont be added
		/// </summary>
		/// <param name="items"></param>
		private void AddConfigurationItems(IEnumerable<ConfigurationItem> items)
		{
			// For example, a group "X" with values "1", "", "2" adds the item with "2". If every
			// value in the group is empty, the last item is removed, but only when it is
			// downloaded and "X" is already present.
			foreach (var itemGroup in items.GroupBy(item => item.Name))
			{
				var itemWithValue = itemGroup.LastOrDefault(item => item?.Value?.IsNotNullAndNotEmpty() ?? false);
				if (itemWithValue != null)
				{
					Add(itemWithValue);
				}
				else
				{
					var toRemove = itemGroup.LastOrDefault(item => item.Value.IsNullOrEmpty());
					if (toRemove != null && toRemove.Downloaded && Contains(toRemove.Name))
					{
						Remove(toRemove);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for an unknown name after reporting it, so callers must filter out null
		/// results.
		/// </summary>
		private ConfigurationOption ConfiugrationOptionByIdName(string optionName)
		{
			ConfigurationOption option = ConfigurationOptionsProvider.GetOption(optionName);
			if (option == null)
			{
				MessageLogger.AddErrorSafe("Configuration option " + optionName + " was not found");
			}
			return option;
		}
	}
}
