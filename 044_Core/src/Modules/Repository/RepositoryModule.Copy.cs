/*
 * Publishes the module's repository and a single parameter edit-control factory through the
 * container. It then exposes that factory through a static holder.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.Repository
{
	[Microsoft.Practices.Prism.Modularity.Module(ModuleName = "RepositoryModule")]
	public partial class RepositoryModule : ModuleBase
	{
		public override void Initialize()
		{
			base.Initialize();

			Container.RegisterInstance<IRepository>(_repository);

			// The container-controlled lifetime makes the resolve below and any later resolves
			// share one factory instance.
			Container.RegisterType<IParameterEditControl, EditControlFactory>(new ContainerControlledLifetimeManager());

			Core.Lib.Utils.FactoryInstanceContainer.ParameterEditControlFactory = Container.Resolve<IParameterEditControl>();
		}
	}
}
