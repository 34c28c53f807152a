/*
 * Keeps a map from detected board types to OPC addresses in one configuration item, stored as a
 * ';'-separated list of "boardType:address" pairs. GetExistingBoardTypesDictionary parses that
 * text into a dictionary, and StoreExistingBoardTypes writes it back, or drops the item when the
 * map is empty. Both public mutators read the dictionary, change it, then store it whole.
 * GetChannelAndNodeNumber reads the raw text with a regex instead of the dictionary.
 * BuildIdentyfier and GetPositionFromIdentyfier form and take apart board identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DRAVEVIO.CommonUtils;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// Provides extension methods for IConfiguration interface.
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Builds a ParameterAddressMapping from the parsed board-type-to-address dictionary, which
        /// is empty when the item is absent.
        /// </summary>
        public static ParameterAddressMapping GetMapping(IEnumerable<ConfigurationItem> config)
        {
            return new ParameterAddressMapping(GetExistingBoardTypesDictionary(config));
        }

        public static void RemoveUnnecessaryOpcAddresses(this IConfiguration configuration, IEnumerable<string> existingBoardTypes)
        {
            if (!configuration.Contains(ConfigurationConstants.DetectedBoardsConfigurationItemName)) { return; }
            Dictionary<string, string> configurationBoards = GetExistingBoardTypesDictionary(configuration);
            // Stored types missing from existingBoardTypes are dropped; for example, stored
            // "A:x;B:y" with existing ["A"] leaves "A:x".
            List<string> boardsToRemove = configurationBoards.Keys.Except(existingBoardTypes).ToList();
            if (boardsToRemove.Count > 0)
            {
                foreach (string key in boardsToRemove)
                    configurationBoards.Remove(key);
                // Writing only when something changed avoids rewriting the item needlessly. If
                // every type was removed, StoreExistingBoardTypes deletes the item.
                StoreExistingBoardTypes(configuration, configurationBoards);
            }
        }

        public static void StoreConfigurationOpcAddress(this IConfiguration configuration, string boardType, int channelNumber, int nodeNumber)
        {
            Dictionary<string, string> configData = GetExistingBoardTypesDictionary(configuration);
            OpcBoardIdentyfier id = new OpcBoardIdentyfier(channelNumber, nodeNumber);
            // An existing entry for the type is overwritten, so each board type keeps one address.
            if (configData.ContainsKey(boardType))
                configData[boardType] = id.ToString();
            else
                configData.Add(boardType, id.ToString());
            StoreExistingBoardTypes(configuration, configData);
        }

        private static string _FindValueOfKey(this IEnumerable<ConfigurationItem> items, string key)
        {
            // DefaultIfEmpty makes a missing key yield null, while Single throws if several items
            // share the name.
            return items.Where(item => item.Name == key).Select(item => item.Value).DefaultIfEmpty().Single();
        }

        private static Dictionary<string, string> GetExistingBoardTypesDictionary(IEnumerable<ConfigurationItem> items)
        {
            Dictionary<string, string> configData = new Dictionary<string, string>();
            // Without the item there is nothing to parse, and the caller gets an empty, writable
            // dictionary.
            if (!items.Any(x => x.Name.Equals(ConfigurationConstants.DetectedBoardsConfigurationItemName)))
                return configData;
            string[] configurationItems = items._FindValueOfKey(ConfigurationConstants.DetectedBoardsConfigurationItemName).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in configurationItems)
            {
                // The limit of 2 keeps any further ':' inside the address part.
                string[] keyValue = item.Split(new char[] { ':' }, 2);
                // Add throws on a repeated board type. Indexing [1] throws when a segment has no
                // ':'.
                configData.Add(keyValue[0], keyValue[1]);
            }
            return configData;
        }

        private static void StoreExistingBoardTypes(IConfiguration configuration, Dictionary<string, string> configData)
        {
            if (configData == null)
                return;

            // An empty map removes the item rather than storing an empty string, which Aggregate
            // could not build from an empty sequence.
            if (configData.Count == 0)
            {
                ((ICollection<ConfigurationItem>)configuration).Remove(configuration[ConfigurationConstants.DetectedBoardsConfigurationItemName]);
                return;
            }

            // Joins entries as "k1:v1;k2:v2", the same shape GetExistingBoardTypesDictionary
            // parses.
            string configurationStringItem = configData.Select(q => q.Key + ":" + q.Value).Aggregate((ws, s) => ws + ";" + s);
            var boardsConfigurationItem = configuration.Set(ConfigurationConstants.DetectedBoardsConfigurationItemName, configurationStringItem);
            // The stored item is left with a null Owner.
            boardsConfigurationItem.Owner = null;
        }

        public static Tuple<int, int> GetChannelAndNodeNumber(this IConfiguration configuration, string boardType)
        {
            if (configuration == null)
                return null;

            if (string.IsNullOrEmpty(boardType))
                return null;

            // Null is returned when either the item or its value is missing.
            if (configuration[ConfigurationConstants.DetectedBoardsConfigurationItemName] == null || string.IsNullOrEmpty(configuration[ConfigurationConstants.DetectedBoardsConfigurationItemName].Value))
                return null;

            Regex channelNodeRegex = DriveConnectivityRegexes.ProjectConfigurationRelativeChannelNodeRegex;

            // Picks the first segment whose text contains boardType anywhere in it, not one whose
            // key equals it.
            string boardConfiguration = configuration[ConfigurationConstants.DetectedBoardsConfigurationItemName].Value.Split(new char[] { ';' }).Where(x => x.Contains(boardType)).FirstOrDefault();
            if (string.IsNullOrEmpty(boardConfiguration))
                return null;

            string channtelNumerString = channelNodeRegex.Match(boardConfiguration).Groups[RegexConstants.ChannelNumberGroupName].Value;
            string nodeNumberString = channelNodeRegex.Match(boardConfiguration).Groups[RegexConstants.NodeNumberGroupName].Value;
            int channtelNumber = 0;
            int nodeNumber = 0;
            // An unmatched group yields an empty string, which fails TryParse, so null is returned
            // unless both numbers parse.
            if (int.TryParse(channtelNumerString, out channtelNumber) && int.TryParse(nodeNumberString, out nodeNumber))
                return new Tuple<int, int>(channtelNumber, nodeNumber);

            return null;
        }

        public static string BuildIdentyfier(string packageVersion, int count)
        {
            // For example, packageVersion "1.2", prefix P and count 3 give "1.2_P_3".
            return string.Format("{0}_{1}_{2}", packageVersion, ConfigurationConstants.BoardIdPrefix, count);
        }

        public static int GetPositionFromIdentyfier(string identyfier)
        {
            int idpos;
            if (!string.IsNullOrEmpty(identyfier))
            {
                // LastIndexOf finds the prefix that BuildIdentyfier appends, even if
                // packageVersion also contains it.
                idpos = identyfier.LastIndexOf(ConfigurationConstants.BoardIdPrefix);
                if (idpos == -1)
                {
                    return idpos;
                }
                // A match at the end, with no separator and digits after it, leaves nothing to parse.
                if (idpos + ConfigurationConstants.BoardIdPrefix.Length + 1 < identyfier.Length)
                {
                    int result;
                    // Skips the prefix and one separator character; "1.2_P_3" gives idpos 4, so
                    // parsing starts at index 6 and reads "3".
                    if (int.TryParse(identyfier.Substring(idpos + ConfigurationConstants.BoardIdPrefix.Length + 1), out result))
                    {
                        // Negative numbers are rejected, so -1 always means "no position".
                        if (result >= 0)
                        {                            
                            return result;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
