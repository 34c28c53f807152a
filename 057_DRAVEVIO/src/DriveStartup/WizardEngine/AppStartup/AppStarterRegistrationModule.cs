using Autofac;

using DRAVEVIO.DriveStartup.WizardEngine.Core;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.CommonUtils;
using DRAVEVIO.DriveStartup.CommonUtils.Commands;

namespace DRAVEVIO.DriveStartup.WizardEngine.AppStartup
{
    /// <summary>
    /// Empty module; registering it adds nothing to the container.
    /// </summary>
    public class AppStarterRegistrationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {

        }
    }
}
