/*
 * Declares a builder whose only member, Construct, returns an IWizardComponent.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using System.ComponentModel.Design;

namespace DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders
{
    public interface IComponentBuilder
    {
        IWizardComponent Construct();
    }
}
