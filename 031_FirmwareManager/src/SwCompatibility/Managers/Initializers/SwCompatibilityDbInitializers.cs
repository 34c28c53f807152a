using System.Data.Entity;
using FirmwareManager.SwCompatibility.Interfaces;
using SQLite.CodeFirst;

namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    /// <summary>
    /// Class SwCompatibilityAlwaysDbInitializer.
    /// </summary>
    /// <seealso cref="SQLite.CodeFirst.SqliteDropCreateDatabaseAlways{FirmwareManager.SwCompatibility.SwCompatibilityDbContext}" />
    public class SwCompatibilityAlwaysDbInitializer : SqliteDropCreateDatabaseAlways<SwCompatibilityDbContext>
    {
        /// <summary>
        /// The data provider
        /// </summary>
        private IDbContextDataProvider<SwCompatibilityDbContext> _dataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwCompatibilityAlwaysDbInitializer" /> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="dataProvider">The data provider.</param>
        public SwCompatibilityAlwaysDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// A method that should be overridden to actually add data to the context for seeding.
        /// The default implementation does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected override void Seed(SwCompatibilityDbContext context)
        {
            // A null provider is allowed and simply skips seeding. Since this initializer drops
            // and recreates the database every time, seed data is reinserted on each
            // initialization.
            _dataProvider?.Initialize(context);
        }
    }

    /// <summary>
    /// Maps the configured strategy to one of the three SQLite initializers, all sharing the same
    /// seed data provider.
    /// </summary>
    internal class SwCompatibilityDatabaseInitializerFactory : IDatabaseInitializerFactory<SwCompatibilityDbContext>
    {
        private DatabaseInitializationStrategy _strategy;

        private readonly IDbContextDataProvider<SwCompatibilityDbContext> _contextDataProvider;

        public SwCompatibilityDatabaseInitializerFactory(DatabaseInitializationStrategy strategy, IDbContextDataProvider<SwCompatibilityDbContext> contextDataProvider)
        {
            _contextDataProvider = contextDataProvider;
            _strategy = strategy;
        }

        /// <summary>
        /// The model builder is passed through because the SQLite initializers build the schema
        /// from it rather than from a migration history.
        /// </summary>
        public IDatabaseInitializer<SwCompatibilityDbContext> Create(DbModelBuilder modelBuilder)
        {
            switch (_strategy)
            {
                case DatabaseInitializationStrategy.CreateIfNotExists:
                    return new SwCompatibilityIfNotExistsDbInitializer(modelBuilder, _contextDataProvider);

                case DatabaseInitializationStrategy.DropCreateAlways:
                    return new SwCompatibilityAlwaysDbInitializer(modelBuilder, _contextDataProvider);

                case DatabaseInitializationStrategy.DropCreateWhenModelChanges:
                    return new SwCompatibilityWhenChangeDbInitializer(modelBuilder, _contextDataProvider);

                // Any other strategy value yields null, so the caller receives no initializer and
                // must cope with that itself.
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Class SwCompatibilityIfNotExistsDbInitializer.
    /// </summary>
    /// <seealso cref="SQLite.CodeFirst.SqliteCreateDatabaseIfNotExists{FirmwareManager.SwCompatibility.SwCompatibilityDbContext}" />
    public class SwCompatibilityIfNotExistsDbInitializer : SqliteCreateDatabaseIfNotExists<SwCompatibilityDbContext>
    {
        /// <summary>
        /// The data provider
        /// </summary>
        private IDbContextDataProvider<SwCompatibilityDbContext> _dataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwCompatibilityIfNotExistsDbInitializer" /> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="dataProvider">The data provider.</param>
        public SwCompatibilityIfNotExistsDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// A method that should be overridden to actually add data to the context for seeding.
        /// The default implementation does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected override void Seed(SwCompatibilityDbContext context)
        {
            // A null provider is allowed and skips seeding. Seeding runs only when the database
            // file is first created, so changes to the seed data do not reach an existing
            // database.
            _dataProvider?.Initialize(context);
        }
    }

    /// <summary>
    /// Class SwCompatibilityWhenChangeDbInitializer.
    /// </summary>
    /// <seealso cref="SQLite.CodeFirst.SqliteDropCreateDatabaseWhenModelChanges{FirmwareManager.SwCompatibility.SwCompatibilityDbContext}" />
    public class SwCompatibilityWhenChangeDbInitializer : SqliteDropCreateDatabaseWhenModelChanges<SwCompatibilityDbContext>
    {
        /// <summary>
        /// The data provider
        /// </summary>
        private IDbContextDataProvider<SwCompatibilityDbContext> _dataProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwCompatibilityWhenChangeDbInitializer" /> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="dataProvider">The data provider.</param>
        public SwCompatibilityWhenChangeDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder)
        {
            _dataProvider = dataProvider;
        }

        /// <summary>
        /// A method that should be overridden to actually add data to the context for seeding.
        /// The default implementation does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected override void Seed(SwCompatibilityDbContext context)
        {
            // A null provider is allowed and skips seeding. Seed data is applied only when a model
            // change forces the database to be dropped and rebuilt, and any rows added since the
            // last rebuild are lost at that point.
            _dataProvider?.Initialize(context);
        }
    }
}
