using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Components
{
    internal static class ConfigurationOptionsExtensions
    {
        /// <summary>
        /// Each option's value that matches the configuration sets the items related to it.
        /// </summary>
        public static void ProcessConfigurationOptions(this IConfiguration configuration, IEnumerable<ConfigurationOption> options)
        {
            foreach (var option in options)
                foreach (var item in option.Match(configuration).RelatedItems)
                    configuration.Set(item.Name, item.Value);
        }
    }
}
