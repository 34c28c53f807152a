/*
 * Declares creating wizard components from a type name, optionally with a context, plus an
 * Invalidate call.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IComponentFactory
    {
        IWizardComponent CreateComponent(string componentType);
        IWizardComponent CreateComponent(string componentType, IWizardContext context);
        void Invalidate();
    }
}
