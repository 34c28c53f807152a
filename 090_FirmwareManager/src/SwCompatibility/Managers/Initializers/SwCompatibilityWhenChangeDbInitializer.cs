/*
 * Initializer that drops and recreates the SQLite database when the stored model no longer matches
 * the current one, then seeds it through the data provider. Seeding is skipped when the provider
 * is null.
 */
using System.Data.Entity;
using SQLite.CodeFirst;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    public class SwCompatibilityWhenChangeDbInitializer : SqliteDropCreateDatabaseWhenModelChanges<SwCompatibilityDbContext>
    {
        private IDbContextDataProvider<SwCompatibilityDbContext> dataProvider;
        public SwCompatibilityWhenChangeDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder)
        {
            this.dataProvider = dataProvider;
        }
        protected override void Seed(SwCompatibilityDbContext context)
        {
            if (dataProvider != null)
            {
                dataProvider.Initialize(context);
            }
        }
    }
}
