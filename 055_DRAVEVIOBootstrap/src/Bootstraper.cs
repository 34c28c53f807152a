using System;
using Autofac;
using Module = Autofac.Module;

namespace DRAVEVIO.Bootstrap 
{
    /// <summary>
    /// Entry point for DI service configuration
    /// All dependencies should be configured here so that in the MainApplication.xaml the initial Container can be 
    /// constructed.
    /// </summary>
    public class Bootstraper : IDisposable
    {
        #region Fields
        /// <summary>
        /// The container configured for DI in the app.
        /// </summary>
        protected IContainer m_container;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        protected Bootstraper()
        {
        }

        /// <summary>
        /// Constructor that takes the application's container.
        /// </summary>
        /// <param name="container"></param>
        protected Bootstraper(IContainer container)
        {
            // The container passed in is held, not copied, so disposing this bootstrapper also
            // disposes the caller's container.
            m_container = container;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the container configured for DI in the app. This is exposed to the package extenders
        /// so that a package can forward registrations on the common container.
        /// </summary>
        public IContainer Container => m_container;

        /// <summary>
        /// The culture the application started with (see <see cref="InitCultureInfos"/>).
        /// </summary>
        public System.Globalization.CultureInfo StartupCulture { get; protected set; }

        /// <summary>
        /// The UI culture the application started with (see <see cref="InitCultureInfos"/>).
        /// </summary>
        public System.Globalization.CultureInfo StartupUICulture { get; protected set; }
        #endregion

        #region Public functions

        /// <summary>
        /// Disposes the contianer.
        /// </summary>
        public virtual void Dispose()
        {
            // The null check makes a second Dispose call do nothing, because the field is cleared
            // after the first.
            if (m_container != null)
            {
                m_container.Dispose();
                // After disposal the field is null, so Container returns null and Resolve or
                // TryResolve will throw on the null field.
                m_container = null;
            }
        }

        /// <summary>
        /// Resolves a type.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public TService Resolve<TService>()
        {
            // Throws if the field was never set, as with the parameterless constructor, or after
            // Dispose.
            return m_container.Resolve<TService>();
        }

        /// <summary>
        /// Attempts to resolve a type.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="service"></param>
        /// <returns></returns>
        public bool TryResolve<TService>(out TService service)
        {
            // Returns false when TService is not registered, and sets service to its default
            // value.
            return m_container.TryResolve(out service);
        }
        #endregion
        #region Protected functions

        /// <summary>
        /// Builds the container from the registrations of <see cref="ConfigureCustomServices"/>,
        /// the modules, commands, views, package configurables and startup tasks.
        /// </summary>
        protected virtual IContainer BuildContainer()
        {
            ContainerBuilder builder = new ContainerBuilder();
            ConfigureCustomServices(builder);
            RegisterModules(builder);
            RegisterCommands(builder);
            RegisterViews(builder);
            RegisterPackageConfigurables(builder);
            RegisterAppStartupTasks(builder);
            return builder.Build();
        }

        /// <summary>
        /// Sets <see cref="StartupCulture"/> and <see cref="StartupUICulture"/>; by default nothing is taken.
        /// </summary>
        protected virtual void InitCultureInfos()
        {
        }

        /// <summary>
        /// Register custom services.
        /// </summary>
        /// <param name="builder"></param>
        protected virtual void ConfigureCustomServices(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers app startup tasks for DI.
        /// </summary>
        /// <param name="builder"></param>
        protected virtual void RegisterAppStartupTasks(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers the commands for Wizard or External invokation
        /// </summary>
        /// <param name="builder">A builder that holds the specified command</param>
        protected virtual void RegisterCommands(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers the modules from the StartupLibrary that all packages (modules) are to
        /// register with.
        /// </summary>
        /// <param name="builder">A builder that holds the specified module</param>
        protected virtual void RegisterModules(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers the configurables from each ADL package that implement the 
        /// IDriveStartupConfigurable interface and hav the DiConfigurable property set to "True".
        /// </summary>
        /// <param name="builder"></param>
        protected virtual void RegisterPackageConfigurables(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers views for wizard.
        /// </summary>
        /// <param name="builder"></param>
        protected virtual void RegisterViews(ContainerBuilder builder)
        {
        }

        #endregion
    }
}
