/*
 * Contract keeping the registered wizard steps, with events raised on registration and removal, a
 * count, clearing, and moving a step relative to a next step and a parent.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface INavigationServiceManager
    {
        event Action<IWizardStep> OnStepRegistered;
        event Action<IWizardStep> OnStepUnregistered;

        int Count { get; }

        void Clear();
        void Move(IWizardStep step, IWizardStep next, IWizardStep parent);
        void Register(IWizardStep step);
        void UnRegister(IWizardStep step);
    }
}
