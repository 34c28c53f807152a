using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Core.Lib.Extensions;
using Core.Lib.Utils;

namespace DRAVEVIO.DriveStartup.Configuration
{
    public class ConfigurationOptionCombination : ConfigurationOption
    {

        /// <summary>
        /// Character used to separate a combination of configuration options.
        /// </summary>
        public const char CombinationSeparator = '_';

        public string[] Elements { get; set; }

        public string Origin { get; set; }

        public ConfigurationOptionCombination(string id, IEnumerable<ConfigurationOptionValue> values, IDSLoggerManager loggerManager,  string origin = "",bool required = false) : base(id, values, loggerManager, required)
        {
            Elements = id.Split(CombinationSeparator);
            Origin = origin;
        }

        public override ConfigurationOptionValue Match(IConfiguration configuration)
        {
            m_loggerManager.DebugLog("Matching from configuration: " + Identyfier);

            var configurationPath = (string.IsNullOrEmpty(Origin) ? "" : Origin  + "\\" );

            /* Match values. */
            var matchedConfigItems = GetMatchingConfigurationItems(Identyfier, configuration);

            var configValuesAsString = matchedConfigItems.Select(item => item.Value).ToArray();

            if (matchedConfigItems.Count == 0 || !string.Equals(string.Join(CombinationSeparator.ToString(), matchedConfigItems.Select(c => c.Name)), Identyfier, StringComparison.OrdinalIgnoreCase))
            {
                LogFailConfigurationMatch(matchedConfigItems);
                return ConfigurationOptionValue.Empty;
            }

            ConfigurationOptionValue configurationOptionValue;

            if (TryExactMatch(configValuesAsString, out configurationOptionValue))
            {
                LogSuccessConfigurationMatch("", matchedConfigItems, configurationPath, configurationOptionValue);
                return configurationOptionValue;
            }

            if (TryLooseMatch(configValuesAsString, out configurationOptionValue))
            {
                LogSuccessConfigurationMatch("", matchedConfigItems, configurationPath, configurationOptionValue);
                return configurationOptionValue;
            }

            throw new ConfigurationMatchingException($"Configuration parameter match failure. \nProcessed file: {configurationPath}.\nExecption during matching value for configuration parameter: {Identyfier}. \nConcat string is: {matchedConfigItems.Select(c => c.Name + ':' + c.Value).Concat(", ")}.");
        }

        private static string BuildKey(int start, int end, string[] parts)
        {
            var result = new StringBuilder();
            result.Append(parts[start]);
            for (var i = start + 1; i <= end; i++)
            {
                result.Append(CombinationSeparator + parts[i]);
            }
            return result.ToString();
        }

        private static List<ConfigurationItem> GetMatchingConfigurationItems(string identifier, IConfiguration configuration)
        {
            var items = new List<ConfigurationItem>();
            var parts = identifier.Split(CombinationSeparator);
            var start = 0;
            var end = 0;
            while (end < parts.Length)
            {
                var item = configuration[BuildKey(start, end, parts)];
                if (item != null)
                {
                    start = end + 1;
                    end = start;
                    items.Add(item);
                }
                else
                {
                    end++;
                }
            }
            return items;
        }

        private void LogSuccessConfigurationMatch(string message, IEnumerable<ConfigurationItem> matchedConfigItems, string configurationPath, ConfigurationOptionValue configurationOptionValue)
        {
            string matchText = $"Match: {configurationPath} {Identyfier} [{matchedConfigItems.Select(c => c.Name + ':' + c.Value).Concat(", ")}]";
            matchText = matchText + " => " + configurationOptionValue?.ToString();
            m_loggerManager.LogImportantInfo(message + matchText);
        }

        private void LogFailConfigurationMatch(IEnumerable<ConfigurationItem> matchedConfigItems)
        {
            string configFilePath = (string.IsNullOrEmpty(Origin)? "" : Origin + "\\");
            string itemsText = matchedConfigItems.Select(c => c.Name + ':' + c.Value).Concat(", ");
            m_loggerManager.LogImportantInfo("No match for configuration file: " + configFilePath + " for option " + Identyfier +  " with values: " + itemsText);
        }

        private bool TryExactMatch(string[] values, out ConfigurationOptionValue configurationOptionValue)
        {
            var concatenatedValues = values.Concat();
            configurationOptionValue = PosibleValues.FirstOrDefault(optionValue => optionValue.Value == concatenatedValues);
            return configurationOptionValue != null;
        }

        private bool TryLooseMatch(string[] values, out ConfigurationOptionValue configurationOptionValue)
        {
            configurationOptionValue = null;

            foreach (var value in PosibleValues)
            {
                var valueAsOptionValue = value.Value.Split(CombinationSeparator).ToArray();

                if (valueAsOptionValue.Length != values.Length)
                {
                    var configFilePath = (string.IsNullOrEmpty(Origin) ? "" : Origin + "\\");
                    throw new ConfigurationMatchingException($"Configuration parameter match failure. \nProcessed file: {configFilePath}.\nPossible value {value.Value} has a different number of elements than configuration parameter: {Identyfier}.");
                }

                if (!values.SequenceEqual(valueAsOptionValue, (l, r) =>
                    {
                        double d1 = 0, d2 = 0;
                        if (StringUtils.TryParseDouble(l, out d1) && StringUtils.TryParseDouble(r, out d2) && d1 <= d2)
                            return true;
                        return l == r;
                    }))
                    continue;

                configurationOptionValue = value;
                break;
            }

            return configurationOptionValue != null;
        }
    }
}
