using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Provides <see cref="IWizardComponentConfigurator"/>.
    /// </summary>
    public interface IWizardComponentConfiguratorProvider
    {
        /// <summary>
        /// Gets the <see cref="IWizardComponentConfigurator"/> for the specifed component type.
        /// </summary>
        /// <param name="componentType">The type of the component to get <see cref="IWizardComponentConfigurator"/>  for.</param>
        /// <returns><see cref="IWizardComponentConfigurator"/></returns>
        IWizardComponentConfigurator GetConfigurator(string componentType);

        /// <summary>
        /// Gets the <see cref="IWizardComponentConfigurator"/> for the specifed component type.
        /// </summary>
        /// <param name="type">The type of the component to get <see cref="IWizardComponentConfigurator"/>  for.</param>
        /// <returns><see cref="IWizardComponentConfigurator"/></returns>
        IWizardComponentConfigurator GetConfigurator(Type type);
    }
}
