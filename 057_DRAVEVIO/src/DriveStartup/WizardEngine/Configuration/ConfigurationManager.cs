/*
 * Keeps configurations made by the injected factory, each owned by a group of step objects, and
 * adds every one of them to a combined configuration that serves as the fallback.
 * RegisterForSingleConfiguration creates a configuration, records it and maps each given step to
 * it. GetConfiguration walks a component up to its step and returns that step's configuration.
 * Clear removes all registrations, and Dispose clears and then disposes the combined
 * configuration.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <summary>
    /// Provides access to wizard setup configuration objects.
    /// </summary>
    public class ConfigurationManager : IConfigurationManager, IDisposable
    {
        protected readonly List<IConfiguration> Configurations;
        /// <summary>
        /// Maps each registered owner object to its configuration; an owner can map to only one
        /// configuration.
        /// </summary>
        protected readonly Dictionary<object, IConfiguration> ConfigurationsOwners;

        private readonly DRAVEVIO.DriveStartup.Utils.ServiceFactory<IConfiguration> serivceFactory;
        private CombinedConfiguration combinedConfiguraiton;

        public ConfigurationManager(DRAVEVIO.DriveStartup.Utils.ServiceFactory<IConfiguration> serivceFactory)
        {
            Configurations = new List<IConfiguration>();
            ConfigurationsOwners = new Dictionary<object, IConfiguration>();
            combinedConfiguraiton = new CombinedConfiguration();
            this.serivceFactory = serivceFactory;
        }

        public void Clear()
        {
            if (Configurations != null)
            {
                foreach (var configuration in Configurations)
                {
                    // Removes each configuration from the combined one before the list is emptied,
                    // so the fallback holds no configuration that is no longer registered.
                    combinedConfiguraiton.Remove(configuration);
                }

                Configurations.Clear();
            }

            if (ConfigurationsOwners != null)
            {
                ConfigurationsOwners.Clear();
            }
        }

        public void Dispose()
        {
            Clear();
            if (combinedConfiguraiton != null)
            {
                combinedConfiguraiton.Dispose();
                combinedConfiguraiton = null;
            }
        }

        public IEnumerable<IConfiguration> GetAll()
        {
            return Configurations;
        }

        public IConfiguration GetConfiguration(object parent)
        {
            // A component that is not itself a step is replaced by its ParentStep until a step or
            // a non-component is reached; a null ParentStep ends the walk with null.
            while (!(parent is DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep) && parent is DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent)
            {
                parent = ((DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent)parent).ParentStep;
            }

            if (parent is DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep)
            {
                // Requires every step reached to have been registered, since the indexer throws
                // for a missing key.
                return ConfigurationsOwners[parent];
            }

            if (parent != null && ConfigurationsOwners.ContainsKey(parent))
            {
                return ConfigurationsOwners[parent];
            }

            // Null or unregistered owners get the combined configuration.
            return combinedConfiguraiton;
        }

        public IConfiguration RegisterForSingleConfiguration(IEnumerable<object> steps)
        {
            //Create configuration
            var config = serivceFactory();
            //Add to list of all configurations
            combinedConfiguraiton.Add(config);
            Configurations.Add(config);
            //Register ownership
            foreach (var step in steps)
            {
                // Dictionary.Add throws for a step already registered, after config has been added
                // to both collections.
                ConfigurationsOwners.Add(step, config);
            }

            return config;
        }
    }
}
