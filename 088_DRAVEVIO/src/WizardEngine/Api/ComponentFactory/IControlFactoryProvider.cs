/*
 * Contract for handing out control factories by type and registering a wizard component's factory,
 * plus an Invalidate call.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using System;

namespace DRAVEVIO.WizardEngine.Api.ComponentFactory
{
    public interface IControlFactoryProvider
    {
        IControlFactory GetControlFactory(Type type);

        void Invalidate();

        void RegisterControlFactory(IWizardComponent component);
    }
}
