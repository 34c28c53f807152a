/*
 * Builds ConfigurationItem instances from a name and value, setting the value meaning in the
 * object initializer.
 */
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    public class ConfigurationItemFactory : IConfigurationItemFactory
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationItem CreateItem(string name, string value)
        {
            // The two-argument form passes an empty meaning rather than null.
            return CreateItem(name, value, string.Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationItem CreateItem(string name, string value, string valueMeaning)
        {
            ConfigurationItem lConfigurationItem = new ConfigurationItem(name, value)
            {
                ValueMeaning = valueMeaning
            };

            return lConfigurationItem;
        }
    }
}
