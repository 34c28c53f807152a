using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    /// <summary>
    /// The configuration options read from the option files; GetOption gives null for an unknown name.
    /// </summary>
    public interface IConfigurationOptionsProvider
    {
        ConfigurationOption GetOption(string itemName);

        IEnumerable<T> ListOptions<T>() where T : ConfigurationOption;
    }

    /// <summary>
    /// The bindings between configuration items and parameters read from the option files.
    /// </summary>
    public interface IConfigurationBindingsProvider
    {
        IEnumerable<ConfigurationBinding> GetBindings();
    }
}
