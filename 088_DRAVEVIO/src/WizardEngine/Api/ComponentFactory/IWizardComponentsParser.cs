/*
 * Contract for building wizard components from a type name string within a wizard context, and for
 * finding a component's configurator either by component name or by its System.Type.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.ComponentFactory
{
    public interface IWizardComponentsParser
    {
        IWizardComponent CreateComponent(string componentType, IWizardContext context);
        IWizardComponentConfigurator GetConfigurator(string componentName);
        IWizardComponentConfigurator GetConfigurator(System.Type componentType);
    }
}
