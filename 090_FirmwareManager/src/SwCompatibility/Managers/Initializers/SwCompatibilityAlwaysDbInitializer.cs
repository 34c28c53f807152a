/*
 * Initializer that drops and recreates the SQLite database each time the context initializes, then
 * seeds it through the optional data provider. A null provider leaves the rebuilt database without
 * rows.
 */
using System.Data.Entity;
using SQLite.CodeFirst;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    public class SwCompatibilityAlwaysDbInitializer : SqliteDropCreateDatabaseAlways<SwCompatibilityDbContext>
    {
        private IDbContextDataProvider<SwCompatibilityDbContext> dataProvider;
        public SwCompatibilityAlwaysDbInitializer(DbModelBuilder modelBuilder, IDbContextDataProvider<SwCompatibilityDbContext> dataProvider) : base(modelBuilder) 
        {
            this.dataProvider = dataProvider;
        }
        /// <summary>
        /// The base class calls Seed after it creates the schema, so the provider always writes
        /// into freshly built tables.
        /// </summary>
        protected override void Seed(SwCompatibilityDbContext context)
        {
            if(dataProvider != null)
            {
                dataProvider.Initialize(context);
            }
        }
    }
}
