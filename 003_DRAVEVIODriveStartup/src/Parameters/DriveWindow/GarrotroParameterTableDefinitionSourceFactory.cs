using Autofac;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    /// <summary>
    /// factory for <see cref="GarrotroParameterTableDefinitionSource" />
    /// </summary>
    public class GarrotroParameterTableDefinitionSourceFactory : IGarrotroParameterTableDefinitionSourceFactory
    {
        /// <summary>
        /// Held so that each Create call can resolve a fresh source from this scope.
        /// </summary>
        private readonly ILifetimeScope _container;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="container"></param>
        public GarrotroParameterTableDefinitionSourceFactory(ILifetimeScope container)
        {
            _container = container;
        }

        /// <summary>
        /// Creates the parameter reader
        /// </summary>
        /// <returns>Reader for the parameters</returns>
        public GarrotroParameterTableDefinitionSource Create()
        {
            // Resolving through the scope lets the container supply the source's dependencies; the
            // lifetime of the result follows its registration there.
            var context = (IComponentContext)_container;
            return context.Resolve<GarrotroParameterTableDefinitionSource>();
        }
    }
}
