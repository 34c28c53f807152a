/*
 * Wraps the base wizard component factory so that every component it creates is flagged as being
 * in design mode.
 */
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    public class DesignerComponentFactory : WizardComponentFactory
    {
        public DesignerComponentFactory(WizardComponentsParser parser) : base(parser)
        {
        }

        public override IWizardComponent CreateComponent(string componentType, IWizardContext context)
        {
            IWizardComponent component = base.CreateComponent(componentType, context);
            // The flag is set only after the base factory has built the component, and a null
            // result from the base would throw here.
            component.IsDesignMode = true;
            return component;
        }
    }
}
