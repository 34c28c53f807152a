/*
 * Publishes the repository and a parameter edit control factory through the container when the
 * module initializes.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.Repository
{
    [Module(ModuleName = "RepositoryModule")]
    public partial class RepositoryModule : ModuleBase
    {
        public override void Initialize()
        {
            base.Initialize();
            Container.RegisterInstance<IRepository>(_repository);
            // The container-controlled lifetime makes every resolve return one shared factory, so
            // the static holder set next and container users get the same instance.
            Container.RegisterType<IParameterEditControl, EditControlFactory>(
                new ContainerControlledLifetimeManager());
            FactoryInstanceContainer.ParameterEditControlFactory = Container.Resolve<IParameterEditControl>();
        }
    }
}
