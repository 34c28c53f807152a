/*
 * Declares a source that returns its ConfigurationItem entries as an IEnumerable.
 */
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public interface IConfigurationProvider
    {
        IEnumerable<ConfigurationItem> GetConfiguration();
    }
}
