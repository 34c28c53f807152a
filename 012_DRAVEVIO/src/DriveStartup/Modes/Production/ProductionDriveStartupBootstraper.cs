/*
 * Adds production-mode registrations on top of the base configuration: one shared
 * ProductionDriveStartupShell for all three shell services, and DriveStartupMode as Production.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Modes.Commissioning;
using DRAVEVIO.Model;
using Autofac;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;

namespace DRAVEVIO.DriveStartup.Modes.Production
{
	class ProductionDriveStartupBootstraper : BootstraperUpdater
	{
		public ProductionDriveStartupBootstraper(IContainer container)
			: base(container)
		{
		}

		protected override void ConfigureCustomServices(ContainerBuilder builder)
		{
			base.ConfigureCustomServices(builder);

			//Register shell
			builder.RegisterType<ProductionDriveStartupShell>().As<DriveStartupShellBase>().As<DRAVEVIO.DriveStartup.ViewManager.IDockingManagerHost>().As<Forms.IShell>().SingleInstance();
			builder.Register(x => DriveStartupMode.Production);
			// IWizardStepsLoader resolves to a WizardStepsFilter wrapping the concrete
			// WizardStepsLoader, built anew on each resolve.
			builder.Register(x => new WizardStepsFilter(x.Resolve<WizardStepsLoader>())).As<IWizardStepsLoader>().InstancePerDependency();
		}
	}
}
