using System.Data.Common;
using System.Data.SQLite;
using Core.Interfaces;
using Core.Lib.Interface;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers
{
    /// <summary>
    /// Class SwCompatibilityDbContextFactory.
    /// </summary>
    /// <seealso cref="FirmwareManager.SwCompatibility.Interfaces.ISwCompatibilityDbContextFactory" />
    internal class SwCompatibilityDbContextFactory : ISwCompatibilityDbContextFactory
    {
        /// <summary>
        /// The database relative path key
        /// </summary>
        private const string DatabaseRelativePathKey = "SwCompatibilityDbRelativePath";

        /// <summary>
        /// The data directory initializer
        /// </summary>
        private readonly IDataDirectoryManager _dataDirectoryInitializer;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly ICustomLogger _logger;
        private IConfigurationSettingsProvider _configurationSettingsProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwCompatibilityDbContextFactory" /> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public SwCompatibilityDbContextFactory(ICustomLogger logger, IDataDirectoryManager dataDirectoryInitializer, IConfigurationSettingsProvider configurationSettingsProvider)
        {
            _logger = logger;
            _dataDirectoryInitializer = dataDirectoryInitializer;
            _configurationSettingsProvider = configurationSettingsProvider;
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>SwCompatibilityDbContext.</returns>
        public SwCompatibilityDbContext Create()
        {
            // The configured value is expected to carry the "|DataDirectoryCommon|" token; any
            // text without it passes through untouched and is used as the connection string as is.
            var fullDatabasePath = _dataDirectoryInitializer.Update(_configurationSettingsProvider[DatabaseRelativePathKey]);

            // The trailing true is handed to the context along with the new connection, so the
            // connection is not disposed here and each call opens a separate one.
            return new SwCompatibilityDbContext(_logger, (DbConnection)new SQLiteConnection(fullDatabasePath),
                true);
        }

        /// <summary>
        /// Creates the specified initializer factory.
        /// </summary>
        /// <param name="initializerFactory">The initializer factory.</param>
        /// <returns>SwCompatibilityDbContext.</returns>
        public SwCompatibilityDbContext Create(IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory)
        {
            // Same path resolution as the parameterless overload; the two must stay in step so
            // both contexts point at the same database file.
            var fullDatabasePath = _dataDirectoryInitializer.Update(_configurationSettingsProvider[DatabaseRelativePathKey]);

            // Differs from the other overload only in passing the initializer factory, which picks
            // how the schema is created or rebuilt for this context.
            return new SwCompatibilityDbContext(initializerFactory, _logger, (DbConnection)new SQLiteConnection(fullDatabasePath),
                true);
        }
    }
}
