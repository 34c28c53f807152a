namespace Core.Modules.ParameterBrowser.UserSets
{
    using Core.Lib.Interface;
    using Unity;
    using Unity.Resolution;

    /// <summary>
    /// This class abstracts construction of the master parameters source instance.
    /// It is easy to instantiate objects of a more complex type hierarchy where the constructor
    /// results useless in terms of runtime polymorphism.
    /// Method Create can return different instances of MasterParametersSource-derived classes,
    /// depending on properties of the arguments.
    /// </summary>
    internal class MasterParametersSourceFactory : IMasterParametersSourceFactory
    {
        private readonly IUnityContainer container;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterParametersSourceFactory"/> class.
        /// </summary>
        /// <param name="container">Application unity container.</param>
        public MasterParametersSourceFactory(IUnityContainer container)
        {
            this.container = container;
        }

        /// <inheritdoc />
        public IMasterParametersSource Create(string identifier, int channel, int node)
        {
            // Resolves the named Unity registration; the override names must match the constructor
            // parameter names of the registered type, or the values are not applied.
            return this.container.Resolve<IMasterParametersSource>(
                nameof(OnlineMasterParameterSource),
                new ParameterOverride(Constants.IdentifierValue, identifier),
                new ParameterOverride(Constants.ChannelIdValue, channel),
                new ParameterOverride(Constants.NodeIdValue, node));
        }

        /// <inheritdoc />
        public IMasterParametersSource Create(IDriveParameterSource driveParameterSource, string path)
        {
            // The path is passed twice, as the identifier and as the file system path, so a
            // file-based source is identified by its location.
            return this.container.Resolve<IMasterParametersSource>(
                nameof(OfflineMasterParameterSource),
                new ParameterOverride(Constants.IdentifierValue, path),
                new ParameterOverride(Constants.ParameterSourceValue, driveParameterSource),
                new ParameterOverride(Constants.FileSystemPathValue, path));
        }

        /// <inheritdoc />
        public IMasterParametersSource CreateEmpty()
        {
            // Needs no overrides; the empty source has only a parameterless constructor.
            return this.container.Resolve<IMasterParametersSource>("EmptyMasterParameterSource");
        }
    }
}
