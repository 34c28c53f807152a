/*
 * Mirrors the name lookup, Set overloads, Identyfier and ConfigurationChanged event of
 * IConfiguration in a disposable collection, without deriving from it. GetCurrentConfiguration
 * returns an IConfiguration. The update methods of IConfiguration are not part of this contract.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
 
namespace DRAVEVIO.WizardEngine.Api
{
    public interface IConfigurationPyApi : ICollection<ConfigurationItem>, IDisposable
    {
        event DriveStartup.WizardEngine.Configuration.ConfigurationChangedEventHandler ConfigurationChanged;

        string Identyfier { get; set; }

        ConfigurationItem this[string name] { get; }

        bool Contains(string name);

        DriveStartup.WizardEngine.Configuration.IConfiguration GetCurrentConfiguration();

        string GetIfExists(string name);

        ConfigurationItem Set(string name, string value);

        ConfigurationItem Set(string name, string value, ConfigurationItemValueType valueType);
    }
}
