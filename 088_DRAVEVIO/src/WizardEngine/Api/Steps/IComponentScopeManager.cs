/*
 * Contract handing out component scopes keyed by id for one wizard component type: create a scope,
 * get one, list all created so far, and reset.
 */
using System.Collections.Generic;

using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IComponentScopeManager<T> where T : IWizardComponent
    {
        IComponentScope<T> CreateComponentScope(string id);
        IComponentScope<T> Get(string id);
        IEnumerable<IComponentScope<T>> GetAllCreated();
        void Reset();
    }
}
