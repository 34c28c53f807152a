/*
 * Describes a configuration option as an identifier, an ordered list of allowed values and a
 * required flag. Derived classes decide how to match a configuration through Match.
 * MatchByIdentyfier offers a ready rule: read the item stored under the identifier and return the
 * allowed value with the same text.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    public abstract class ConfigurationOption
    {
        /// <summary>
        /// Kept for derived classes; the base class itself does not log.
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;
        public ConfigurationOption(string id, IEnumerable<ConfigurationOptionValue> values, IDSLoggerManager loggerManager, bool required = true)
        {
            m_loggerManager = loggerManager;
            Identyfier = id;
            PosibleValues = values;
            Required = required;
        }

        /// <summary>
        /// The first allowed value acts as the default, so the order of the list matters; with no
        /// values this is null.
        /// </summary>
        public ConfigurationOptionValue DefaultValue
        {
            get 
            {
                return PosibleValues.FirstOrDefault();
            }
        }

        public string Identyfier
        {
            get;
            private set;
        }

        public IEnumerable<ConfigurationOptionValue> PosibleValues
        {
            get;
            private set;
        }

        public bool Required
        {
            get;
            set;
        }

        public abstract ConfigurationOptionValue Match(IConfiguration configuration);

        public ConfigurationOptionValue MatchByIdentyfier(IConfiguration configuration)
        {
            if (configuration == null)
            {
                return null;
            }
            // The hard cast throws InvalidCastException if the item under this identifier is not a
            // ConfigurationItem.
            var configItem = (ConfigurationItem)configuration[Identyfier];
            string selectedValue = configItem.Value;

            // Exact, case-sensitive text match; with duplicate values the first wins, and null
            // comes back when nothing matches.
            return PosibleValues.FirstOrDefault(optionValue => optionValue.Value == selectedValue);

        }


    }
}
