/*
 * Extends a component scope of IWizardComponent with getting and setting the current scope; it is
 * also disposable.
 */
using System;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IComponentScopePyApi : IComponentScope<IWizardComponent>, IDisposable
    {
        IComponentScope<IWizardComponent> GetCurrentComponentScope();
        void SetCurrentComponentScope(IComponentScope<IWizardComponent> scope);
    }
}
