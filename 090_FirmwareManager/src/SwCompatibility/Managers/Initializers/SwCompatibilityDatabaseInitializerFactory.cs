/*
 * Maps the DatabaseInitializationStrategy given at construction to one of three SQLite
 * initializers. Each initializer receives the model builder and the same data provider for
 * seeding. The context calls Create from OnModelCreating, so the strategy chosen here decides
 * whether the database is created when missing, always rebuilt, or rebuilt when the model changes.
 */
using System.Data.Entity;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    internal class SwCompatibilityDatabaseInitializerFactory : IDatabaseInitializerFactory<SwCompatibilityDbContext>
    {
        private readonly IDbContextDataProvider<SwCompatibilityDbContext> contextDataProvider;
        private DatabaseInitializationStrategy strategy;

        public SwCompatibilityDatabaseInitializerFactory(DatabaseInitializationStrategy strategy, IDbContextDataProvider<SwCompatibilityDbContext> contextDataProvider)
        {
            this.contextDataProvider = contextDataProvider;
            this.strategy = strategy;
        }

        public IDatabaseInitializer<SwCompatibilityDbContext> Create(DbModelBuilder modelBuilder)
        {
            switch (strategy)
            {
                case DatabaseInitializationStrategy.CreateIfNotExists:
                    return new SwCompatibilityIfNotExistsDbInitializer(modelBuilder, contextDataProvider);
                case DatabaseInitializationStrategy.DropCreateAlways:
                    return new SwCompatibilityAlwaysDbInitializer(modelBuilder, contextDataProvider);
                case DatabaseInitializationStrategy.DropCreateWhenModelChanges:
                    return new SwCompatibilityWhenChangeDbInitializer(modelBuilder, contextDataProvider);
                // Any other strategy value returns null, and the context passes that straight to
                // Database.SetInitializer. In Entity Framework 6, a null initializer turns
                // database initialization off for the context type.
                default:
                    return null;
            }
        }
    }
}
