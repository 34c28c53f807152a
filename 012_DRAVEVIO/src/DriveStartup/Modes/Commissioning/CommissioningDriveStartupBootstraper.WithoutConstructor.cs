/*
 * Adds the commissioning shell on top of the base registrations. One shared instance serves
 * DriveStartupShellBase, IDockingManagerHost and IShell, and DriveStartupMode resolves to
 * Commissioning.
 */
namespace DRAVEVIO.DriveStartup.Modes.Commissioning
{
    using DRAVEVIO.Bootstrap;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.ViewManager;
    using DRAVEVIO.Model;

    using Autofac;

   
    /// <summary>
    ///     Entry for the DriveStartup
    /// </summary>
    public class CommissioningDriveStartupBootstraper : BootstraperUpdater
    {
        /// <summary>
        /// Configures the custom services.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void ConfigureCustomServices(ContainerBuilder builder)
        {
            // The base runs first, so with Autofac's last-registration-wins rule the shell and
            // mode registered below take precedence.
            base.ConfigureCustomServices(builder);

            builder.RegisterType<CommissioningDriveStartupShell>().As<DriveStartupShellBase>()
                .As<IDockingManagerHost>().As<IShell>().SingleInstance();
            builder.Register<DriveStartupMode>(x => DriveStartupMode.Commissioning);
        }
    }
}
