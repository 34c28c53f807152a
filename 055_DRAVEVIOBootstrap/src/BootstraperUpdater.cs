using Autofac;
using Module = Autofac.Module;

namespace DRAVEVIO.Bootstrap {
    public class BootstraperUpdater : Bootstraper {
        /// <summary>
        /// Adds this bootstrapper's registrations to the application's container.
        /// </summary>
        protected BootstraperUpdater(IContainer container) : base(container) {
            m_container = UpdateContainer(container);
        }

        #region Private Methods

        /// <summary>
        /// Creates a new container builder and registers the services within the scope and then updates
        /// the current container with all the new and updated instances.
        /// </summary>
        /// <param name="c">The current container to be updated.</param>
        /// <returns>IContainer</returns>
        private IContainer UpdateContainer(IContainer c) {
            // RegisterModules is not called here, so modules registered by a subclass are not
            // added to the container on update.
            ContainerBuilder builder = new ContainerBuilder();
            ConfigureCustomServices(builder);
            RegisterCommands(builder);
            RegisterViews(builder);
            RegisterPackageConfigurables(builder);
            // Registration order matters: when the same service is registered twice, Autofac
            // resolves the last registration by default.
            RegisterAppStartupTasks(builder);

            // update the existing container
            builder.Update(c);
            // The same container instance is returned, now holding the new registrations.
            return c;
        }
        #endregion
    }
}
