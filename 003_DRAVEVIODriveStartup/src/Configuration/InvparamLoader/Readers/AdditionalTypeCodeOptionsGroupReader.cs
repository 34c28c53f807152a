using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Configuration.InvparamLoader.Readers
{
    /// <summary>
    /// Reader that parses one group of parameters from the Additional_axis_type_code_options tab and provides eight configuration options cloned from the first option read.
    /// </summary>
    internal class AdditionalTypeCodeOptionsGroupReader : AdditionalTypeCodeOptionsReader
    {
        private readonly ConfigurationCloner ConfigurationCloner;

        public AdditionalTypeCodeOptionsGroupReader(IDSLoggerManager loggerManager) : base(loggerManager)
        {
            ConfigurationCloner = new ConfigurationCloner(loggerManager, GetParamName, Drive78ShouldBeOmitted, GroupLength);
        }

        private static readonly string ParamNameMaxPattern = @"#([A-Za-z_0-9])*x$";

        /// <summary>
        /// Gets the length of the group that describes the specific set of parameters of an Additional Type Code Option.
        /// </summary>
        public static uint GroupLength { get; } = 1;

        /// <summary>
        /// Gets an instance of configuration option collection that is read from the <see cref="IWorksheet"/>
        /// </summary>
        /// <param name="worksheet">An worksheet to read configuration options from</param>
        /// <returns>An instance of configuration option collection or null if the worksheet is null</returns>
        public override IEnumerable<ConfigurationOption> Read(IWorksheet worksheet, object tag)
        {
            // A null worksheet yields null, while a tab without a template yields an empty list.
            if (worksheet == null)
            {
                m_loggerManager.DebugLog(InvparamLoaderResources.AdditionalTypeCodeOptionsGroupReader_WorksheetIsNull);
                return null;
            }
            // Only the first option read from the tab is used as the template; any further options
            // the base reader returns are ignored.
            var optionTemplate = base.Read(worksheet, tag).FirstOrDefault();
            if (optionTemplate == null)
            {
                m_loggerManager.DebugLog(InvparamLoaderResources.AdditionalTypeCodeOptionsGroupReader_NoAdditionalOptionsTemplate);
                return new List<ConfigurationOption>();
            }
            List<ConfigurationOption> resultList = new List<ConfigurationOption>();
            // Always attempts exactly eight copies, with counter values 0 through 7 passed to the
            // cloner.
            for (uint counter = 0; counter < 8; counter++)
            {
                // The counter is handed to the cloner so each copy can differ from the template by
                // its index.
                var resultOption = ConfigurationCloner.Clone(optionTemplate, counter);
                if (resultOption == null)
                {
                    m_loggerManager.DebugLog(InvparamLoaderResources.AdditionalTypeCodeOptionsGroupReader_AdditionalOptionTemplateCloningFailed);
                    // A failed clone is logged and skipped, so the result can hold fewer than
                    // eight options and still be returned as non-null.
                    continue;
                }
                resultList.Add(resultOption);
            }
            return resultList;
        }

        private string GetParamName(string paramName, uint counter, uint multiplier)
        {
            counter++;
            var strcmp = new Regex(ParamNameMaxPattern);
            var match = strcmp.Match(paramName);
            if (!match.Success)
            {
                m_loggerManager.DebugLog(string.Format(InvparamLoaderResources.TabParserBase_ParamNameNotValid, paramName, nameof(GetParamName)));
                return paramName + (counter * multiplier);
            }
            else
            {
                return match.Captures[0].Value + (counter * multiplier);
            }

        }

        private bool Drive78ShouldBeOmitted(uint counter)
        {
            return false;
        }
    }
}
