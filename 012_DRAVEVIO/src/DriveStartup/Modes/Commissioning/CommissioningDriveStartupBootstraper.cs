/*
 * Adds commissioning-mode registrations on top of the base container configuration and registers
 * DriveStartupMode as Commissioning.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Model;
using Autofac;

namespace DRAVEVIO.DriveStartup.Modes.Commissioning
{
	public class CommissioningDriveStartupBootstraper : BootstraperUpdater
    {
        public CommissioningDriveStartupBootstraper(IContainer container)
            : base(container)
        {
        }

        protected override void ConfigureCustomServices(ContainerBuilder builder)
        {
			base.ConfigureCustomServices(builder);
			// SingleInstance makes the shell base, docking host and IShell all resolve to one
			// shared CommissioningDriveStartupShell.
			builder.RegisterType<CommissioningDriveStartupShell>().As<DriveStartupShellBase>().As<DRAVEVIO.DriveStartup.ViewManager.IDockingManagerHost>().As<Forms.IShell>().SingleInstance();
            builder.Register(x => DriveStartupMode.Commissioning);
        }
    }
}
