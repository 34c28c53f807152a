/*
 * Prism module initialization that publishes the base class's Repository as IRepository and
 * registers EditControlFactory as one shared IParameterEditControl in the container.
 */
namespace Core.Modules.Repository
{
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Lib.Utils;
    using Core.Utils;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;

    [Module(ModuleName = "RepositoryModule")]
    public class RepositoryModule : ModuleBase
    {
        public override void Initialize()
        {
            base.Initialize();

            this.Container.RegisterInstance<IRepository>(this.Repository);

            this.Container.RegisterType<IParameterEditControl, EditControlFactory>(new ContainerControlledLifetimeManager());

            // Runs after the registration, so this is the same instance that later container
            // resolves return.
            FactoryInstanceContainer.ParameterEditControlFactory = this.Container.Resolve<IParameterEditControl>();

            return;
        }
    }
}
