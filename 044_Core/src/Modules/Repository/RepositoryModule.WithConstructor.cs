using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.Repository
{
    [Module(ModuleName = MODULE_NAME)]
    public class RepositoryModule : ModuleBase
    {
        /// <summary>
        /// The module name comes from the class name, so the attribute and the runtime name always
        /// match.
        /// </summary>
        private const string MODULE_NAME = nameof(RepositoryModule);

        private readonly Utils.Repository _repository = new Utils.Repository();

        public override void Initialize()
        {
            base.Initialize();

            // Instanciate repository as instance which can used by other modules
            Container.RegisterInstance<IRepository>(_repository);

            // Register parameter edit control factory,
            // Necessary for other modules (e.g. when uploading a parameter set as .json file)
            Container.RegisterType<IParameterEditControl, EditControlFactory>(new ContainerControlledLifetimeManager());
            // Resolving right after registering with a container-controlled lifetime makes the
            // static factory hold the same single instance that other modules get from the
            // container.
            FactoryInstanceContainer.ParameterEditControlFactory = Container.Resolve<IParameterEditControl>();
        }

        public RepositoryModule(IUnityContainer container)
            : base(container, MODULE_NAME)
        {
            // Sets the same name as the Module attribute so the base class reports this module by
            // that name.
            ModuleName = MODULE_NAME;
        }
    }
}
