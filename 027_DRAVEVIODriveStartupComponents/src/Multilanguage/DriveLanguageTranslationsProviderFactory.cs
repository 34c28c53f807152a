namespace DRAVEVIO.DriveStartup.Components.Multilanguage
{
    using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
    using DRAVEVIO.WizardEngine.Api;

    /// <summary>
    ///     Represents a factory of drive language translations provider.
    /// </summary>
    public class DriveLanguageTranslationsProviderFactory : IDriveLanguageTranslationsProviderFactory
    {
        /// <summary>The parameters source factory</summary>
        protected readonly IParametersSourceFactory parametersSourceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveLanguageTranslationsProviderFactory" /> class.
        /// </summary>
        /// <param name="parametersSourceFactory">The parameters source factory.</param>
        public DriveLanguageTranslationsProviderFactory(IParametersSourceFactory parametersSourceFactory)
        {
            // A new provider is created on each Get call; this factory keeps no cache of
            // providers.
            this.parametersSourceFactory = parametersSourceFactory;
        }

        /// <summary>
        /// Gets a translations provider for a given parameter version.
        /// </summary>
        /// <param name="pkgVersion">The package version.</param>
        /// <returns>
        /// An <see cref="IDriveLanguageTranslationsProvider" /> object which allows translations, retrieved from the parameters database,
        /// to be assigned with the localizable component properties.
        /// </returns>
        public virtual IDriveLanguageTranslationsProvider Get(string pkgVersion)
        {
            // A new provider is built for every call, so each package version gets its own
            // parameter source from the factory.
            return new DriveLanguageTranslationsProvider(parametersSourceFactory.Get(pkgVersion));
        }
    }
}
