/*
 * Declares creation of a ConfigurationItem from a name and a value, optionally with a value
 * meaning string.
 */
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public interface IConfigurationItemFactory
    {
        ConfigurationItem CreateItem(string name, string value);

        ConfigurationItem CreateItem(string name, string value, string valueMeaning);
    }
}
