using Autofac;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using DRAVEVIO.DriveStartup.Resources;

namespace DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory
{
    /// <summary>
    /// The wizard component configurator resolver class which implements that static facade for resolving the configurator for a given component type.
    /// </summary>
    /// <remarks>
    /// Having a static facade enables the component types, such as Settings Editor and Wizard Group, to be defined in the Core Lib while having
    /// related configurators defined in the UI Lib.
    /// 
    /// The facade also breaks a potential circular reference to a provider such as the IControlFactoryProvider which utilizes this to obtain configurators.
    /// </remarks>
    public class WizardCompnentConfiguratorResolver
    {
        private readonly IComponentContext context;
        private readonly IDSLoggerManager loggerManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardCompnentConfiguratorResolver"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="loggerManager">The logger manager.</param>
        public WizardCompnentConfiguratorResolver(IComponentContext context, IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            this.context = context;
        }

        /// <summary>
        /// Gets the configurator.
        /// </summary>
        /// <param name="componentType">The component type.</param>
        /// <returns>Wizard component's configurator for the specified component type</returns>
        public IWizardComponentConfigurator GetConfigurator(Type componentType)
        {
            // The component type is mapped to its configurator type first, so configurators are
            // looked up by their own type rather than by the component's type.
            Type configuratorType = WizardComponentFactory.GetConfiguratorType(componentType);

            if (context.TryResolve(configuratorType, out object configurator))
            {
                return configurator as IWizardComponentConfigurator;
            }

            // The null-conditional keeps the warning from throwing when no configurator type was
            // found for the component.
            loggerManager.LogWarning(configuratorType?.ToString() + ": Failed to resolve configurator for the component.");

            return null;
        }
    }
}
