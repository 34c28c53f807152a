/*
 * Wizard step that is also a component, disposable, and a tree node of steps, exposing another
 * IWizardStep as Instance.
 */
using System;

using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    using DRAVEVIO.DriveStartup.WizardEngine;

    public interface IEmptyWizardStep : IWizardStep, IWizardComponent, IDisposable, ITreeNode<IWizardStep>
    {
        IWizardStep Instance { get; }
    }
}
