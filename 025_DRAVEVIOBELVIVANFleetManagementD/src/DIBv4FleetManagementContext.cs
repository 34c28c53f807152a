/*
 * Entity Framework 6 context for an existing database, exposing four entity sets and registering
 * one fluent mapping class per entity when the model is built.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models.Mapping;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    public class DIBv4FleetManagementContext : DbContext
    {
        static DIBv4FleetManagementContext()
        {
            // A null initializer stops EF from creating or checking the schema, so the database
            // must already match the mappings.
            Database.SetInitializer<DIBv4FleetManagementContext>(null);
        }

        /// <summary>
        /// The Name= form requires a config connection string of that name; EF throws rather than
        /// falling back to a default database.
        /// </summary>
        public DIBv4FleetManagementContext()
            : base("Name=DIBv4FleetManagementContext")
        {
        }

        public DbSet<FleetCompany> FleetCompanies { get; set; }
        public DbSet<FleetDrive> FleetDrives { get; set; }
        public DbSet<FleetRegisterer> FleetRegisterers { get; set; }
        public DbSet<FleetSite> FleetSites { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new FleetCompanyMap());
            modelBuilder.Configurations.Add(new FleetDriveMap());
            modelBuilder.Configurations.Add(new FleetRegistererMap());
            modelBuilder.Configurations.Add(new FleetSiteMap());
        }
    }
}
