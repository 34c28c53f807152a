/*
 * Declares a configuration provider that can also parse a named file into ConfigurationItem
 * values.
 */
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public interface IConfigurationFileParser : IConfigurationProvider
    {
        IEnumerable<ConfigurationItem> ParseFile(string fileName);
    }
}
