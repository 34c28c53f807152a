/*
 * Keeps configuration options in order while allowing lookup by each option's Identyfier; adding
 * two options with the same Identyfier throws.
 */
namespace DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader
{
    using Api.Configuration;
    using System.Collections.ObjectModel;
    public class ConfiguratinOptionCollection : KeyedCollection<string, ConfigurationOption>
    {
        protected override string GetKeyForItem(ConfigurationOption item) => item.Identyfier;
    }

}
