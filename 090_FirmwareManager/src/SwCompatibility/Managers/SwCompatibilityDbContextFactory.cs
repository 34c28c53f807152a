/*
 * Builds a context over a new SQLite connection on each call. The connection string is read from
 * configuration under a fixed key, and its |DataDirectory| placeholder is expanded to the data
 * folder first. Passing true for contextOwnsConnection means disposing the context also closes and
 * disposes that connection.
 */
using System.Data.Common;
using System.Data.SQLite;
using FirmwareManager.SwCompatibility.Interfaces;
using Core.Interfaces;
using Core.Lib.Interface;

namespace FirmwareManager.SwCompatibility.Managers
{
    internal class SwCompatibilityDbContextFactory : ISwCompatibilityDbContextFactory
    {
        private const string connectionStringKeyword = "SwCompatibilityConnectionString";
        private readonly IDataDirectoryManager dataDirectoryInitializer;
        private readonly ICustomLogger logger;
        private IConfigurationSettingsProvider configurationSettingsProvider;

        public SwCompatibilityDbContextFactory(ICustomLogger logger, IDataDirectoryManager dataDirectoryInitializer, IConfigurationSettingsProvider configurationSettingsProvider)
        {
            this.configurationSettingsProvider = configurationSettingsProvider;
            this.logger = logger;
            this.dataDirectoryInitializer = dataDirectoryInitializer;
        }

        /// <summary>
        /// Without an initializer factory, the context leaves Database.SetInitializer unchanged, so
        /// whatever initializer is already registered for the context type still applies.
        /// </summary>
        public SwCompatibilityDbContext Create()
        {
            string connectionString = dataDirectoryInitializer.Update(this.configurationSettingsProvider[connectionStringKeyword]);
            return new SwCompatibilityDbContext(logger, new SQLiteConnection(connectionString), true);
        }

        public SwCompatibilityDbContext Create(IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory)
        {
            string connectionString = dataDirectoryInitializer.Update(this.configurationSettingsProvider[connectionStringKeyword]);
            return new SwCompatibilityDbContext(initializerFactory, logger, new SQLiteConnection(connectionString), true);
        }
    }
}
