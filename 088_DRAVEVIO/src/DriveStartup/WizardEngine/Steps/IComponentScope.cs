/*
 * Declares a registry of components keyed by string id. It can register, unregister, clear and
 * enumerate them, and read or write a component's value, its value meaning or its CFR table value.
 * T is constrained to IWizardComponent.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IComponentScope<T> : IEnumerable<T> where T : IWizardComponent
    {
        void Clear();

        T GetComponent(string componentId);

        string GetComponentValue(string componentId);

        string GetComponentValueForCfrTable(string componentId);

        string GetComponentValueMeaning(string componentId);

        void RegisterComponent(T component);

        void SetComponentValue(string componentId, string value);

        void UnRegisterComponent(T component);
    }
}
