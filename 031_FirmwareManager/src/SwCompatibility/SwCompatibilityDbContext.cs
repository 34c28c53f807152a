/*
 * Entity Framework 6 context that maps seven entity types and exposes a DbSet for each.
 * Constructors choose the connection and pass the optional initializer factory and logger to
 * DatabaseContextConfiguration, which also turns on proxies and lazy loading. When EF builds the
 * model it calls OnModelCreating, which registers the factory's initializer and adds each entity's
 * Configuration class.
 */
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;
using System.Data.Common;
using System.Data.Entity;
using Core.Lib.Interface;

namespace FirmwareManager.SwCompatibility
{
    public class SwCompatibilityDbContext : DbContext
    {
        #region - Fields -

        private IDatabaseInitializerFactory<SwCompatibilityDbContext> _databaseInitializerFactory;
        private ICustomLogger                                         _logger;

        #endregion

        /// <summary>
        /// Makes the db context aware of the application's connectionString
        /// </summary>
        protected internal SwCompatibilityDbContext(string nameOrConnectionString, ICustomLogger logger) :
            base(nameOrConnectionString)
        {
            // No initializer factory on this path, so OnModelCreating leaves the database
            // initializer unchanged.
            this.DatabaseContextConfiguration(null, logger);
        }

        /// <summary>
        /// Skips DatabaseContextConfiguration, so no logger is stored and the proxy and
        /// lazy-loading settings are not set here.
        /// </summary>
        protected internal SwCompatibilityDbContext()
        {
        }

        /// <summary>
        /// Chains with a null factory; when contextOwnsConnection is true, disposing the context
        /// also disposes the connection.
        /// </summary>
        protected internal SwCompatibilityDbContext(ICustomLogger logger, DbConnection connection, bool contextOwnsConnection) :
            this(null, logger, connection, contextOwnsConnection)
        {
        }

        protected internal SwCompatibilityDbContext(IDatabaseInitializerFactory<SwCompatibilityDbContext> databaseInitializerFactory,
            ICustomLogger logger, DbConnection connection, bool contextOwnsConnection) :
            base(connection, contextOwnsConnection)
        {
            this.DatabaseContextConfiguration(databaseInitializerFactory, logger);
        }

        #region - Methods -

        private void DatabaseContextConfiguration(IDatabaseInitializerFactory<SwCompatibilityDbContext>
            databaseInitializerFactory, ICustomLogger logger)
        {
            this._databaseInitializerFactory = databaseInitializerFactory;
            this._logger                     = logger;

            this.Configuration.ProxyCreationEnabled = true;
            // Lazy loading through proxies runs a query when a navigation property is first read,
            // so it only works while the context is not yet disposed.
            this.Configuration.LazyLoadingEnabled   = true;
        }

        protected override void Dispose(bool disposing)
        {
            this._databaseInitializerFactory = null;
            this._logger                     = null;

            base.Dispose(disposing);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF6 caches the model per context type, so this runs only for the first instance that
            // builds it; SetInitializer is static and then applies to every instance of this type.
            if (this._databaseInitializerFactory != null)
            {
                Database.SetInitializer(this._databaseInitializerFactory.Create(modelBuilder));
            }

            if (modelBuilder != null)
            {
                // Each entity type supplies its own nested Configuration, added here so the model
                // uses its mapping.
                modelBuilder.Configurations.Add(new ControlProgram.Configuration());
                modelBuilder.Configurations.Add(new ControlProgramType.Configuration());
                modelBuilder.Configurations.Add(new Firmware.Configuration());
                modelBuilder.Configurations.Add(new EquipmentType.Configuration());
                modelBuilder.Configurations.Add(new Equipment.Configuration());
                modelBuilder.Configurations.Add(new DriveType.Configuration());
                modelBuilder.Configurations.Add(new Compatibility.Configuration());
            }

            base.OnModelCreating(modelBuilder);
        }

        #endregion

        #region - Properties -

        public DbSet<Compatibility> Compatibilities { get; set; }

        public DbSet<ControlProgram> ControlPrograms { get; set; }

        public DbSet<ControlProgramType> ControlProgramTypes { get; set; }

        public DbSet<Firmware> Firmwares { get; set; }

        public DbSet<DriveType> DriveTypes { get; set; }

        public DbSet<Equipment> Equipments { get; set; }

        public DbSet<EquipmentType> EquipmentTypes { get; set; }

        #endregion
    }
}
