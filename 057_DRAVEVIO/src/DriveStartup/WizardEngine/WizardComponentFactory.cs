/*
 * Passes component creation, invalidation and configurator lookups straight to the
 * WizardComponentsParser it is given. It also offers a static helper that reads the configurator
 * type declared on a component class through ComponentConfiguratorAttribute.
 */
using System;
using System.Linq;
using System.Reflection;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class WizardComponentFactory : IComponentFactory, IWizardComponentConfiguratorProvider
    {
        private readonly WizardComponentsParser parser;

        public WizardComponentFactory(WizardComponentsParser parser)
        {
            this.parser = parser;
        }

        public virtual IWizardComponent CreateComponent(string componentType)
        {
            // Passes a null context, so the parser creates the component without a wizard context.
            return CreateComponent(componentType, null);
        }

        public virtual IWizardComponent CreateComponent(string componentType, IWizardContext context)
        {
            return parser.CreateComponent(componentType, context);
        }

        public void Invalidate()
        {
            parser.Invalidate();
        }

        public IWizardComponentConfigurator GetConfigurator(Type componentType)
        {
            return parser.GetConfigurator(componentType);
        }

        public IWizardComponentConfigurator GetConfigurator(string componentName)
        {
            return parser.GetConfigurator(componentName);
        }

        public static Type GetConfiguratorType(Type componentTypes)
        {
            // The true argument also searches inherited attributes; if several
            // ComponentConfiguratorAttribute instances are found, only the first is used.
            var attribute = componentTypes.GetCustomAttributes(true).OfType<ComponentConfiguratorAttribute>().FirstOrDefault();

            if (attribute == null)
            {
                // A component type without the attribute is an error, and the message starts with
                // the type name.
                throw new Exception(componentTypes?.ToString() + Properties.Resources.CONFIGURATOR_ATTRIBUTE_NOT_PROVIDED);
            }
            return attribute.ConfiguratorType;
        }
    }
}
