/*
 * Reads dongle IDs from the ControlUnit.dongle item of one configuration or of several. The item's
 * value is split on the exact separator "; " and the pieces are gathered into new lists.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    public static class DongleIdsExtractor
    {
        public static ConfigurationItem GetDongleConfigurationItem(IConfiguration configuration)
        {
            return configuration["ControlUnit.dongle"];
        }
        
        public static ICollection<string> GetDonglesFromConfig(IConfiguration config)
        {
            List<string> dongles = new List<string>();

            // A configuration without this item leaves the list empty instead of throwing.
            ConfigurationItem dongleConfigurationItem = config["ControlUnit.dongle"];
            if (dongleConfigurationItem != null)
            {
                // Only the two-character "; " separates entries, so "A; B; " gives A and B, while
                // "A;B" stays a single entry.
                string[] donglesFromConfig = dongleConfigurationItem.Value.Split(new string[] { "; " }, System.StringSplitOptions.RemoveEmptyEntries);
                dongles.AddRange(donglesFromConfig);
            }

            return dongles;
        }

        /// <summary>
        /// Results are appended in the order the configurations are enumerated, and duplicate IDs
        /// across configurations are kept.
        /// </summary>
        public static ICollection<string> GetDonglesFromConfigs(IEnumerable<IConfiguration> configs)
        {
            List<string> dongles = new List<string>();
            foreach (var conf in configs)
            {
                var dongleFromConfig = GetDonglesFromConfig(conf);
                dongles.AddRange(dongleFromConfig);
            }

            return dongles;
        }
    }
}
