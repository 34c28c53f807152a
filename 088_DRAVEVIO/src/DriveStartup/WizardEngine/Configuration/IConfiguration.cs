/*
 * Declares a collection of ConfigurationItem entries that can be looked up, read and set by name,
 * and that raises ConfigurationChanged. GetIfExists returns a string rather than an item. The Set
 * overloads return a ConfigurationItem, and one of them also takes a value type.
 */
using System.Collections.Generic;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <summary>
    /// The handler receives the event args alone, with no sender argument.
    /// </summary>
    public delegate void ConfigurationChangedEventHandler(ConfigurationChangedEventArgs e);
 
    public interface IConfiguration : ICollection<ConfigurationItem>
    {
        event ConfigurationChangedEventHandler ConfigurationChanged;

        string Identyfier { get; set; }

        ConfigurationItem this[string name] { get; }

        bool Contains(string name);

        string GetIfExists(string name);

        ConfigurationItem Set(string name, string value);

        ConfigurationItem Set(string name, string value, ConfigurationItemValueType valueType);

        void UpdateConfiguration(params string[] optionNames);
        void UpdateStepConfiguration();
    }
}
