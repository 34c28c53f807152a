/*
 * Turns the single option produced by the base reader into eight per-group copies, one for each
 * group index from 0 to 7. Read takes the first option from base.Read and hands it to a
 * ConfigurationCloner. The constructor builds that cloner with this class's identifier generator,
 * its required-option rule and the group length. The generator shifts each number in an identifier
 * by group index × groupLength, and only the copy for index 0 is marked required.
 */
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    public class BaseTypeCodeOptionsGroupReader : BaseTypeCodeOptionsReader
    {
        private readonly ConfigurationCloner cloner;

        /// <summary>
        /// Step between the numbers of consecutive groups; the cloner passes it as the offset
        /// argument to GenerateNewIdentifier.
        /// </summary>
        private readonly uint groupLength;

        public BaseTypeCodeOptionsGroupReader(IDSLoggerManager loggerManager, uint groupLength = 1) : base(loggerManager)
        {
            this.groupLength = groupLength;
            cloner = new ConfigurationCloner(loggerManager, GenerateNewIdentifier, IsOptionRequired, groupLength);
        }
        public uint GroupLength
        {
            get
            {
                return groupLength;
            }
        }

        /// <summary>
        /// Builds the identifier from the matched numbers alone: each regex match contributes its
        /// digits plus motorIndex × offset, the results are joined by underscores, and all other
        /// text is dropped. For example, "1!{12" with motorIndex 2 and offset 5 gives "22"; two
        /// matches holding 3 and 7 with motorIndex 1 and offset 4 give "7_11"; no match gives an
        /// empty string.
        /// </summary>
        private string GenerateNewIdentifier(string oldIdentifier, uint motorIndex, uint offset)
        {
            var newIdentifier = new StringBuilder();
            var indexesToChange = new Regex(@"1!{*(\d+)");

            foreach (Match match in indexesToChange.Matches(oldIdentifier))
            {
                int index;
                // A match whose digits fail to parse is skipped, so its number
                // is left out of the result.
                if (!int.TryParse(match.Groups[1].Value, out index))
                {
                    m_loggerManager.DebugLog("BaseTypeCodeOptionsGroupReader | GenerateNewIdentifier | Couldn't parse string " + match.Value + " as " + typeof(int).Name);
                    continue;
                }

                index += (int)(motorIndex * offset);
                newIdentifier.Append(index);
                newIdentifier.Append('_');
            }

            // Drops the trailing underscore left by the last append.
            if (newIdentifier.Length > 0)
            {
                newIdentifier.Remove(newIdentifier.Length - 1, 1);
            }

            return newIdentifier.ToString();
        }

        /// <summary>
        /// Only the first group's copy is required; the other seven are optional.
        /// </summary>
        bool IsOptionRequired(uint motorIndex)
        {
            return motorIndex == 0;
        }

        public override IEnumerable<ConfigurationOption> Read(IWorksheet worksheet, object tag)
        {
            // A null worksheet yields null, whereas a missing base option below yields an empty
            // list.
            if (worksheet == null)
            {
                m_loggerManager.DebugLog("BaseTypeCodeOptionsGroupReader | Read | worksheet is null");
                return null;
            }

            // Only the first option from the base reader is used; any further ones are ignored.
            var configurationFactory = base.Read(worksheet, tag).FirstOrDefault();

            if (configurationFactory == null)
            {
                m_loggerManager.DebugLog("BaseTypeCodeOptionsGroupReader | Read | Configuration Factory is null");
                return new List<ConfigurationOption>();
            }
            //Reading is always done for all 8 INVPARAM groups
            const uint countOfGroups = 8;
            var configurations = new List<ConfigurationOption>();
            for (uint motorIndex = 0; motorIndex < countOfGroups; motorIndex++)
            {
                // The same source option is cloned once per index, so every copy shares its
                // structure and differs only in renumbered identifiers and labels.
                var clonedConfigurationFactory = this.cloner.Clone(configurationFactory, motorIndex);

                if (clonedConfigurationFactory == null)
                {
                    m_loggerManager.DebugLog("BaseTypeCodeOptionsGroupReader | Read | Clonned configuration Factory not existed");
                    continue;
                }

                configurations.Add(clonedConfigurationFactory);
            }

            return configurations;
        }
    }
}
