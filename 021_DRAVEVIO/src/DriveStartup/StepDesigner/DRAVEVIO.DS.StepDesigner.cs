using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.WizardEngine;

using Autofac;

using System;


namespace DRAVEVIO.DriveStartup.StepDesigner
{
   
    /// <summary>
    /// Exposes the Autofac container to the wizard engine through IWizardContext; every member
    /// forwards directly to the container.
    /// </summary>
    public class AppContext : IWizardContext
    {
        #region Fields

        
        private readonly IComponentContext container;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AppContext"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public AppContext(IComponentContext container)
        {
            // The context is held as given; lifetimes of the resolved services follow that
            // context's scope.
            this.container = container;
        }
        #endregion

        #region IWizardContext

        /// <summary>
        /// Injects properties.
        /// </summary>
        /// <typeparam name="T"> Type.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <returns>The injectd instance.</returns>
        public T InjectProperties<T>(T instance)
        {
            // Autofac sets resolvable public properties on the existing instance and returns that
            // same instance.
            return container.InjectProperties(instance);
        }

        /// <summary>
        /// Determines whether the specified service is registered.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <returns>true if the specified service is registered; otherwise false.</returns>
        public bool IsRegistered<TService>()
        {
            return container.IsRegistered<TService>();
        }

        /// <summary>
        /// Gets the service of the specified type.
        /// </summary>
        /// <typeparam name="TService">The type of the service to be retrieved from the container.</typeparam>
        /// <returns>The service.</returns>
        public TService Resolve<TService>()
        {
            // Autofac throws if TService is not registered; use TryResolve or IsRegistered to test
            // first.
            return container.Resolve<TService>();
        }

        /// <summary>
        /// Gets the service of the specified type.
        /// </summary>
        /// <param name="type">The type of the service to be retrieved from the container.</param>
        /// <returns>The service.</returns>
        public Object ResolveByType(Type type)
        {
            // Non-generic form for types known only at run time; it throws like Resolve when the
            // type is not registered.
            return container.Resolve(type);
        }

        /// <summary>
        /// Resolve an instance of the provided registration within the context.If the registration is not registered, instance will be null.
        /// </summary>
        /// <typeparam name="TService">The type of the service to be retrieved from the container.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <returns>true if the specified service  registered; otherwise false..</returns>
        public bool TryResolve<TService>(out TService instance)
        {
            // Returns false and sets instance to default instead of throwing when TService is not
            // registered.
            return container.TryResolve<TService>(out instance);
        }

        #endregion
    }
}
