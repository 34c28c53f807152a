/*
 * Declares an enumerable, disposable registry of IWizardStep entries that are registered, fetched,
 * read and written by a string component id.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IStepsScopePyApi : IEnumerable<IWizardStep>, IDisposable
    {
        IWizardStep GetComponent(string componentId);

        string GetComponentValue(string componentId);

        void RegisterComponent(IWizardStep component);

        void SetComponentValue(string componentId, string value);
    }
}
