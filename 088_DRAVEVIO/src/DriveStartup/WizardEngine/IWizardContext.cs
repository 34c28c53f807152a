/*
 * Declares a service locator that resolves by generic or runtime type, checks registration, tries
 * a resolve, and injects properties into an existing instance.
 */
using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IWizardContext
    {
        T InjectProperties<T>(T instance);
        bool IsRegistered<TService>();
        TService Resolve<TService>();
        object ResolveByType(Type type);
        bool TryResolve<TService>(out TService instance);
    }
}
