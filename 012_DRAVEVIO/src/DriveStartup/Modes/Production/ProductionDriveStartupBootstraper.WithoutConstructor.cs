/*
 * Adds the production shell on top of the base registrations, as one shared instance for the three
 * shell services. It makes DriveStartupMode resolve to Production. Wizard steps are loaded through
 * a WizardStepsFilter that wraps the WizardStepsLoader.
 */
namespace DRAVEVIO.DriveStartup.Modes.Production
{
    using DRAVEVIO.Bootstrap;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.ViewManager;
    using DRAVEVIO.Model;
    using DRAVEVIO.WizardEngine.Api.Steps;
    using DRAVEVIO.WizardEngine.Steps.XmlParsing;

    using Autofac;
    

    /// <summary>
    ///     Entry for the DriveStartup
    /// </summary>
    internal class ProductionDriveStartupBootstraper : BootstraperUpdater
    {
        #region Methods

        /// <summary>
        /// Configures the custom services.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void ConfigureCustomServices(ContainerBuilder builder)
        {
            // Calling the base first lets the registrations below override any earlier ones for
            // the same services.
            base.ConfigureCustomServices(builder);

            builder.RegisterType<ProductionDriveStartupShell>().As<DriveStartupShellBase>()
                .As<IDockingManagerHost>().As<IShell>().SingleInstance();
            builder.Register<DriveStartupMode>(x => DriveStartupMode.Production);
            // Each resolution of IWizardStepsLoader builds a new filter around a WizardStepsLoader
            // taken from the container, so that concrete type must be resolvable.
            builder.Register<WizardStepsFilter>(i => new WizardStepsFilter(i.Resolve<WizardStepsLoader>())).As<IWizardStepsLoader>()
                .InstancePerDependency();
        }

        #endregion
    }
}
