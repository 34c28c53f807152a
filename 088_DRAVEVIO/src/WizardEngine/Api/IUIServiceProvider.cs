/*
 * Contract for anything that exposes a UI service to its users.
 */
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface IUIServiceProvider
    {
        IUIService UIService { get; }
    }
}
