/*
 * Copies a configuration option for one group index, renumbering it through callbacks supplied by
 * the caller. Clone derives the new identifier with the generateNewIdentifier delegate, clones
 * each possible value, and wraps the result in a ConfigurationOptionCombination whose required
 * flag comes from isOptionRequired. Only the top-level possible values are renumbered; their
 * related items, at every depth, are copied with name and value unchanged.
 */
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    public class ConfigurationCloner
    {
        public delegate string GenerateNewIdentifier(string oldIdentifier, uint motorIndex, uint offset);
        public delegate bool IsOptionRequired(uint motorIndex);

        private readonly GenerateNewIdentifier generateNewIdentifier;


        /// <summary>
        /// Passed unchanged as the offset argument of every generateNewIdentifier call.
        /// </summary>
        private readonly uint groupLength;

        private readonly IDSLoggerManager loggerManager;

        private readonly IsOptionRequired isOptionRequired;

        public ConfigurationCloner(IDSLoggerManager loggerManager, GenerateNewIdentifier generateNewIdentifier, IsOptionRequired isOptionRequired, uint groupLength = 1)
        {
            this.isOptionRequired = isOptionRequired;
            this.groupLength = groupLength; 
            this.loggerManager = loggerManager;
            this.generateNewIdentifier = generateNewIdentifier;
        }
        public ConfigurationOption Clone(ConfigurationOption originalConfiguration, uint motorIndex)
        {
            if (originalConfiguration == null)
            {
                loggerManager.DebugLog("Clone | originalConfiguration is null");
                return null;
            }

            var newIdentyfier = this.generateNewIdentifier(originalConfiguration.Identyfier, motorIndex, this.groupLength);

            var possibleValues = originalConfiguration.PosibleValues.Select(x => CloneConfigurationOptionValue(x, motorIndex, this.groupLength)).ToList();

            // The combination gets an empty string as its fourth argument and the required flag
            // for this index.
            return new ConfigurationOptionCombination(newIdentyfier, possibleValues, loggerManager, "", this.isOptionRequired(motorIndex));
        }

        /// <summary>
        /// Renames one top-level value: its Name goes through the identifier generator with the
        /// zero-based index. The index is then raised by one, so each "M1" in Value becomes the
        /// one-based label; for example, motorIndex 2 turns "M1 speed" into "M3 speed".
        /// </summary>
        ConfigurationOptionValue CloneConfigurationOptionValue(ConfigurationOptionValue option, uint motorIndex, uint offset)
        {
            var identifier = this.generateNewIdentifier(option.Name, motorIndex, offset);
            ++motorIndex;
            var name = option.Value.Replace("M1", "M" + motorIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));


            List<ConfigurationOptionValue> clonedChildren = new List<ConfigurationOptionValue>();

            // Children use the one-argument overload, so they keep their original names and
            // values.
            option.RelatedItems.ForEach(x => clonedChildren.Add(CloneConfigurationOptionValue(x)));

            return
                new ConfigurationOptionValue(identifier, name, clonedChildren)
                {
                    RemoveIfEmpty = option.RemoveIfEmpty,
                    ValueMeaning = option.ValueMeaning,
                    Unit = option.Unit
                };
        }

        /// <summary>
        /// Deep copy with no renaming that recurses through RelatedItems, carrying over
        /// RemoveIfEmpty, ValueMeaning and Unit just as the renaming overload does.
        /// </summary>
        ConfigurationOptionValue CloneConfigurationOptionValue(ConfigurationOptionValue option)
        {
            List<ConfigurationOptionValue> clonedChildren = new List<ConfigurationOptionValue>();

            option.RelatedItems.ForEach(x => clonedChildren.Add(CloneConfigurationOptionValue(x)));

            return
                new ConfigurationOptionValue(option.Name, option.Value, clonedChildren)
                {
                    RemoveIfEmpty = option.RemoveIfEmpty,
                    ValueMeaning = option.ValueMeaning,
                    Unit = option.Unit
                };
        }
    }
}
