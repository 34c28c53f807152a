/*
 * Autofac module whose Load override registers nothing with the container builder.
 */
using Autofac;

using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.WizardEngine.AppStartup
{
    public class AppStarterRegistrationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {

        }
    }
}
