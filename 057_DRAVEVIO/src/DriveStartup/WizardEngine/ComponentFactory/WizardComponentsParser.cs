using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.ComponentFactory;
using System;
using DRAVEVIO.DriveStartup.Resources;

namespace DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory
{
    /// <summary>
    /// Wizard Components schema loader class which loads supported components.
    /// </summary>
    public class WizardComponentsParser : IWizardComponentsParser
    {
        private readonly IControlFactoryProvider controlFactoryProvider;
        private readonly IDSLoggerManager loggerManager;
        private readonly WizardCompnentConfiguratorResolver resolver;
        private readonly WizardComponentsSchemaLoader schemaLoader;

        public WizardComponentsParser(WizardComponentsSchemaLoader schemaLoader, WizardCompnentConfiguratorResolver resolver,  IControlFactoryProvider controlFactoryProvider,  IDSLoggerManager loggerManager)
        {
            this.resolver = resolver;
            this.loggerManager = loggerManager;
            this.controlFactoryProvider = controlFactoryProvider;
            this.schemaLoader = schemaLoader;
        }

        /// <summary>
        /// Creates the component.
        /// </summary>
        /// <param name="componentType">The component type.</param>
        /// <param name="context">The wizard context to be used by this component</param>
        /// <returns>Wizard Component</returns>
        /// <exception cref="Exception">If there is no component type defined for the component</exception>
        public IWizardComponent CreateComponent(string componentType, IWizardContext context)
        {
            
            if (schemaLoader.TryGetValue(componentType, out Type type))
            {
                // Needs a public parameterless constructor. If the type does not implement
                // IWizardComponent, the result is null and that null is passed on to injection and
                // registration.
                var eltribute = Activator.CreateInstance(type) as IWizardComponent;
                // A null context skips property injection, but the component is still registered
                // with the control factory provider.
                if (context != null)
                {
                    //Inject context into the component.
                    context.InjectProperties(eltribute);
                }
                // Registration happens after injection, so the control factory sees the component
                // with its context properties already set.
                controlFactoryProvider.RegisterControlFactory(eltribute);
                return eltribute;
            }
            else
            {
                throw new Exception(componentType + ": No Wizard Component type found.");
            }
        }

        /// <summary>
        /// Gets the configurator.
        /// </summary>
        /// <param name="componentName">Name of the component. (This is the name of the component as defined in the wizard script.)</param>
        /// <returns>Wizard component configurator</returns>
        public IWizardComponentConfigurator GetConfigurator(string componentName)
        {
            if (schemaLoader.TryGetValue(componentName, out Type type))
            {
                return (IWizardComponentConfigurator)resolver.GetConfigurator(type);
            }

            loggerManager.LogWarning(componentName + ": No Wizard Component type found.");
            return null;
        }

        /// <summary>
        /// Gets the configurator.
        /// </summary>
        /// <param name="componentType">Type of the component.</param>
        /// <returns>Wizard Component Configurator</returns>
        public IWizardComponentConfigurator GetConfigurator(Type componentType)
        {
            return (IWizardComponentConfigurator)resolver.GetConfigurator(componentType);
        }

        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        public void Invalidate()
        {
            controlFactoryProvider.Invalidate();
        }

    }
}
