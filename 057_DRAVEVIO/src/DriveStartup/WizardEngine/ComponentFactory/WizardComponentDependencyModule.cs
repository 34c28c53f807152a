using DRAVEVIO.WizardEngine.Api.ComponentFactory;
using DRAVEVIO.WizardEngine.ComponentFactory;
using Autofac;
using Autofac.Builder;
using Autofac.Core;

namespace DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory
{
    /// <summary>
    /// Autofac module class which implements the Autofac module that will be used to register the component factory with the autofac dependency manager.
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    public class WizardComponentDependencyModule : Module
    {
        /// <summary>
        /// Overridden method in order to register the objects with the autofac dependency manager.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // The configurator is built from a "componentType" named parameter, so callers must
            // resolve with a NamedParameter of that name holding a Type. Each resolve asks the
            // provider for the configurator of the type passed.
            builder.Register<Steps.IWizardComponentConfigurator>((c, p) => c.Resolve<Steps.IWizardComponentConfiguratorProvider>().GetConfigurator(p.Named<System.Type>("componentType"))).InstancePerDependency();
            builder.RegisterType<WizardCompnentConfiguratorResolver>().SingleInstance();
            builder.RegisterType<ControlFactoryProvider>().As<IControlFactoryProvider>().SingleInstance();
            // Registered both as itself and as its interface; SingleInstance makes both resolve to
            // the same parser.
            builder.RegisterType<WizardComponentsParser>().AsSelf().As<IWizardComponentsParser>().SingleInstance();
        }
    }
}
