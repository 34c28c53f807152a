/*
 * Translates option selections into drive configuration items and keeps this configuration in step
 * with them. Options come from providerOfOptions in one of three ways: all at once, by name, or
 * filtered to those tied to writable components of the current wizard step. Each option is matched
 * against this configuration, either by value or by identifier, and the related values are turned
 * into items. ApplyConfigurationItems then keeps only the last non-empty value for each name.
 * Separately, OnConfigurationChanged copies a changed value to its dependents in the dependency
 * graph, with a flag that stops re-entry.
 */
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using ConfigurationStruct = DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Runtime.CompilerServices;
using Core.Lib.Extensions;
using DRAVEVIO.WizardEngine.Api.Steps;

namespace DRAVEVIO.DriveStartup.Configuration
{
    public partial class Configuration : ConfigurationBase
    {
        /// <summary>
        /// Re-entry guard. The Set calls made during traversal raise OnConfigurationChanged again;
        /// while this is true, those nested events skip propagation and go only to the base
        /// handler, so chains or cycles in the graph cannot recurse.
        /// </summary>
        private bool updatingDependentItems;

        /// <summary>
        /// Hides the base member of the same name. The matching methods report errors through this
        /// property, so it has to be assigned before any matching error can occur.
        /// </summary>
        public new IWizardMessageLogger MessageLogger { get; set; }

        /// <summary>
        /// Graph of dependecies between the configuration items.
        /// </summary>
        internal Graph<string> ConfigItemDependencyGraph { private get; set; }

        /// <summary>
        /// Updates all values which depend on the itme that was changed
        /// </summary>
        /// <param name="e">Information about the item that was changed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]  
        protected override void OnConfigurationChanged(ConfigurationChangedEventArgs e)
        {
            // Without a graph nothing is propagated, but the base handler still runs below.
            if (!updatingDependentItems && ConfigItemDependencyGraph != null)
            {
                updatingDependentItems = true;
                Vertex<string> vertex;
                // An item that has no vertex in the graph has no dependents, so it only gets the
                // base handling.
                if (ConfigItemDependencyGraph.TryGetVertex(e.Item.Name, out vertex))
                {
                    // Every item reached from the vertex receives the same value as the changed
                    // item. The value is cast to string, so a non-string value makes the cast
                    // throw.
                    ConfigItemDependencyGraph.Traverse(vertex, itemName => { Set(itemName, (string)e.Item.Value); });
                }
                updatingDependentItems = false;
            }

            base.OnConfigurationChanged(e);
        }

        /// <summary>
        /// Gets the initial value for the specified item and option
        /// </summary>
        /// <param name="item">Item</param>
        /// <param name="optionIdentyfier">Option that talks about configuration item</param>
        /// <returns>Value that will be set as initial value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]  
        public string GetInitialValue(string item, string optionIdentyfier)
        {
            m_loggerManager.DebugLog("!!!!!!!!!!!!option is null for item: " + item);
            // If no option has this identifier, option is null and "0" is returned.
            ConfigurationStruct.ConfigurationOption option = providerOfOptions.ListOptions<ConfigurationStruct.ConfigurationOption>().LastOrDefault(opt => opt.Identyfier == optionIdentyfier);
            if (option == null)
            {
                return "0";
            }
            // Only this single option is matched, and its items are grouped by name. Example: the
            // related items A="", A="3" and B="" give "3" for item A and "0" for item B. Nothing
            // is written to the configuration here.
            IEnumerable<IGrouping<string, ConfigurationItem>> itemsGrup = MatchConfigurationOptionsToConfigurationItems(new ConfigurationStruct.ConfigurationOption[] { option }).GroupBy(x => x.Name);

            foreach (var itemGroup in itemsGrup)
            {
                // Uses the same rule as ApplyConfigurationItems: the last non-empty value in the
                // group wins.
                ConfigurationItem i = itemGroup.LastOrDefault(x => ((string)x.Value).IsNotNullAndNotEmpty());
                if (i != null)
                {
                    if (i.Name == item)
                    {
                        return (string)i.Value;
                    }
                }
            }
            // Also returned when the item is not among the option's related items, when it has
            // only empty values, or when matching failed and was logged.
            return "0";
        }

        /// <summary>
        /// Process the optionded as parameters.
        /// We will recognize the option according to it's values
        /// </summary>
        /// <param name="optionsToProcess"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]  
        public void ProcessConfigurationOptions(IEnumerable<ConfigurationStruct.ConfigurationOption> optionsToProcess)
        {
            // Options are recognised by their current values; matching failures are logged per
            // option, and the remaining options are still applied.
            IEnumerable<ConfigurationItem> configurationItemsUpdated = MatchConfigurationOptionsToConfigurationItems(optionsToProcess);
            ApplyConfigurationItems(configurationItemsUpdated);


        }


        /// <summary>
        /// Process the optionded as parameters.
        /// We will recognize the option according to it's identyfier
        /// </summary>
        /// <param name="optionsToProcess"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]  
        public void ProcessConfigurationOptionsByIdentyfier(IEnumerable<ConfigurationStruct.ConfigurationOption> optionsToProcess)
        {
            // Options are recognised by identifier. Any exception other than a matching failure is
            // rethrown, so none of the items from this batch get applied.
            IEnumerable<ConfigurationItem> configurationItemsUpdated = MatchConfigurationOptionsToConfigurationItemsBasedOnIdentyfier(optionsToProcess);
            ApplyConfigurationItems(configurationItemsUpdated);


        }

        /// <summary>
        /// Updates the configuration of drive.
        /// </summary>
        /// <param name="optionNames">Name of options that should be used to update settings. 
        /// The user selection will be translated to the drive specific values. 
        /// If no names are passed to method all available options will be processed.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]  
        public override void UpdateConfiguration(params string[] optionNames)
        {
            // Because of params, a call with no arguments arrives here as an empty array, not as
            // null.
            if (optionNames.Length == 0)
            {
                // If we get no option to process we process all available.
                ProcessConfigurationOptions(providerOfOptions.ListOptions<ConfigurationStruct.ConfigurationOption>());

                return;
            }

            // Names that GetConfigurationOption cannot resolve yield null and are reported there;
            // NotNull then drops them before processing.
            ProcessConfigurationOptions(optionNames.Select(GetConfigurationOption).NotNull());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        public override void UpdateStepConfiguration()
        {
            // Nothing is processed when there is no current step or the current step has been
            // destroyed.
            if (this.GetCurrentStep() != null && !this.GetCurrentStep().IsDestroyed)
            {
                // Only ConfigurationOptionCombination entries that concern the current step are
                // considered; OfType keeps the ones that are also ConfigurationOption instances.
                ProcessConfigurationOptions(providerOfOptions.ListOptions<ConfigurationOptionCombination>().Where(AppliesToCurrentStep).OfType<ConfigurationStruct.ConfigurationOption>());
            }
        }

        /// <summary>
        /// The current step is read from the service on every call, so the checks above and the
        /// predicate below each query it again.
        /// </summary>
        private IWizardStep GetCurrentStep() { return WizardStepsService.CurrentStep; }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        protected override void InitializeOwner(ConfigurationItem item)
        {
            if (item != null)
            {
                if (item.Owner == null)
                {
                    // Items that have no owner are attributed to the step that is current at this
                    // moment. Existing owners are kept, and null items are ignored.
                    item.Owner = this.GetCurrentStep();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private IEnumerable<ConfigurationItem> MatchConfigurationOptionsToConfigurationItems(IEnumerable<ConfigurationStruct.ConfigurationOption> optionsToProces)
        {
            // Items are collected in option order, so a later option's value for the same name
            // overrides an earlier one when applied.
            List<ConfigurationItem> updatedConfItems = new List<ConfigurationItem>();

            foreach (ConfigurationStruct.ConfigurationOption opt in optionsToProces)
            {
                try
                {
                    // Matches the configuration item to DS value
                    IEnumerable<ConfigurationItem> itemsUpdated = opt.Match(this).RelatedItems.Select(CreateConfigurationItem);
                    updatedConfItems.AddRange(itemsUpdated);
                }
                catch (ConfigurationMatchingException ex)
                {
                    // A matching failure skips only this option and the loop continues. The error
                    // is shown through MessageLogger and also written to the log.
                    MessageLogger.AddError(ex.Message);
                    m_loggerManager.LogError(ex.Message);
                }
            }
            return updatedConfItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private IEnumerable<ConfigurationItem> MatchConfigurationOptionsToConfigurationItemsBasedOnIdentyfier(IEnumerable<ConfigurationStruct.ConfigurationOption> optionsToProces)
        {
            List<ConfigurationItem> updatedConfItems = new List<ConfigurationItem>();

            foreach (ConfigurationStruct.ConfigurationOption option in optionsToProces)
            {
                try
                {
                    ConfigurationStruct.ConfigurationOptionValue selected = option.MatchByIdentyfier(this);
                    // First throws if no possible value equals the selected value. That exception,
                    // unlike a matching failure, falls to the general handler below.
                    IEnumerable<ConfigurationItem> itemsUpdated = option.PosibleValues.First(optionValue => optionValue.Value == selected.Value).RelatedItems.Select(CreateConfigurationItem);
                    updatedConfItems.AddRange(itemsUpdated);
                }
                catch (ConfigurationMatchingException ex)
                {
                    MessageLogger.AddError(ex.Message);
                    m_loggerManager.LogError(ex.Message);
                }
                catch (Exception ex)
                {
                    // The identifiers listed are those of every option in the batch, not just the
                    // one that failed, and building the list enumerates optionsToProces again.
                    string optionNames = String.Join(", ", optionsToProces.Select((p) => p.Identyfier).ToArray());
                    m_loggerManager.LogError(ex, "Error occurred in MatchConfigurationOptionsToConfigurationItemsBasedOnIdentyfier: Failed options are as follows:" +  optionNames);
                    throw;
                }
                
            }
            return updatedConfItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private void ApplyConfigurationItems(IEnumerable<ConfigurationItem> configurationItemsUpdated)
        {
            // Adds all the items that are changed add the end when all are mached only the last ones will be applied!
            foreach (var group in configurationItemsUpdated.GroupBy(c => c.Name))
            {
                // Example: the items X="", X="5" and X="7" add X="7". Only one item per name is
                // added, so the order in which items were collected decides the result.
                ConfigurationItem bindingItem = group.LastOrDefault(c => ((string)c.Value).IsNotNullAndNotEmpty());
                if (bindingItem != null)
                {
                    Add(bindingItem);
                }
                else
                {
                    // This is reached only when every value for the name is empty. The existing
                    // entry is removed only if the last empty item is flagged Downloaded and the
                    // name is present; otherwise the current value stays untouched.
                    ConfigurationItem item = group.LastOrDefault(c => ((string)c.Value).IsNullOrEmpty());
                    if (item != null && item.Downloaded)
                    {
                        if (Contains(item.Name))
                        {
                            // Remove downloaded value without setting the unload value into configuration!
                            Remove(item);
                        }
                    }
                }
            }

            

        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private ConfigurationStruct.ConfigurationOption GetConfigurationOption(string name)
        {
            ConfigurationStruct.ConfigurationOption opt = providerOfOptions.GetOption(name);
            if (opt == null)
            {
                // An unknown name is reported but not thrown, and the null result is returned to
                // the caller.
                MessageLogger.AddErrorSafe("!!!!!!!!!!!!" + "Option: " + name + " is not registered option." + "!!!!!!!!");
            }

            return opt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private bool AppliesToCurrentStep(ConfigurationOptionCombination comb)
        {
            // A combination applies when any component in Write mode on the current step has its
            // identifier listed in comb.Elements; components in other modes are ignored.
            Predicate<IWizardComponent> isContained = (c) => comb.Elements.Contains(c.Identyfier);
            return this.GetCurrentStep().ConfigurableComponents.Where(c => c.Mode == ControlMode.Write).Any(c=> isContained(c));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]  
        private ConfigurationItem CreateConfigurationItem(ConfigurationStruct.ConfigurationOptionValue c)
        {
            ConfigurationItem itm = ItemsFactory.CreateItem(c.Name, c.Value);
            // Downloaded carries RemoveIfEmpty, and ApplyConfigurationItems uses it to decide
            // whether an empty value deletes an existing entry.
            itm.Downloaded = c.RemoveIfEmpty;
            return itm;
        }
    }
}
