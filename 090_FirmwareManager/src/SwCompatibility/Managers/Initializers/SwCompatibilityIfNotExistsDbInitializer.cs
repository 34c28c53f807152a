/*
 * Initializer that creates the SQLite database only when it does not exist yet and then seeds it
 * through the data provider. Seed is the base class's hook for initial rows, so with no provider
 * the new database stays empty.
 */
using System.Data.Entity;
using SQLite.CodeFirst;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    public class SwCompatibilityIfNotExistsDbInitializer : SqliteCreateDatabaseIfNotExists<SwCompatibilityDbContext>
    {
        private IDbContextDataProvider<SwCompatibilityDbContext> dataProvider;
        public SwCompatibilityIfNotExistsDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder)
        {
            this.dataProvider = dataProvider;
        }
        protected override void Seed(SwCompatibilityDbContext context)
        {
            if(dataProvider != null)
            {
                dataProvider.Initialize(context);
            }
        }
    }
}
