/*
 * Entity Framework context exposing the compatibility tables as DbSets. During model building it
 * registers each entity's nested Configuration. When an initializer factory was supplied, it first
 * installs the initializer that factory creates, so the database is created or rebuilt on first
 * use. Lazy loading and proxy creation are switched on, so virtual navigation properties load on
 * access while the context is alive.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using Core.Lib.Interface;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;

namespace FirmwareManager.SwCompatibility
{
    public class SwCompatibilityDbContext : DbContext
    {
        private IDatabaseInitializerFactory<SwCompatibilityDbContext> databaseInitializerFactory;
        private ICustomLogger logger;

        protected internal SwCompatibilityDbContext(string nameOrConnectionString, ICustomLogger logger) : base(nameOrConnectionString)
        {
            InitializeDbContext(null, logger);
        }

        /// <summary>
        /// Skips InitializeDbContext, so the factory and logger stay null and model building
        /// installs no initializer.
        /// </summary>
        protected internal SwCompatibilityDbContext()
        {
        }

        /// <summary>
        /// Chains to the full constructor with a null initializer factory.
        /// </summary>
        protected internal SwCompatibilityDbContext(ICustomLogger logger, DbConnection connection, bool contextOwnsConnection) : this(null, logger, connection, contextOwnsConnection)
        {
        }

        protected internal SwCompatibilityDbContext(IDatabaseInitializerFactory<SwCompatibilityDbContext> databaseInitializerFactory, ICustomLogger logger, DbConnection connection, bool contextOwnsConnection) : base(connection, contextOwnsConnection)
        {
            InitializeDbContext(databaseInitializerFactory, logger);
        }

        public DbSet<Compatibility> Compatibilities { get; set; }

        public DbSet<ControlProgram> ControlPrograms { get; set; }

        public DbSet<ControlProgramType> ControlProgramTypes { get; set; }

        public DbSet<DriveType> DriveTypes { get; set; }

        public DbSet<Equipment> Equipments { get; set; }

        public DbSet<EquipmentType> EquipmentTypes { get; set; }

        public DbSet<Firmware> Firmwares { get; set; }

        /// <summary>
        /// Clears the references before the base disposes, which also disposes the connection when
        /// the context owns it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            databaseInitializerFactory = null;
            logger = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Entity Framework normally calls this once per context type per AppDomain and caches the
        /// model. The factory of the first context to build the model therefore decides the
        /// initializer, and later contexts with a different factory do not replace it.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            if (databaseInitializerFactory != null)
            {
                // The initializer receives this same builder, which will hold the configurations
                // added below by the time the schema is created from it.
                Database.SetInitializer(databaseInitializerFactory.Create(modelBuilder));
            }

            if (modelBuilder != null)
            {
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
        private void InitializeDbContext(IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory, ICustomLogger log)
        {
            databaseInitializerFactory = initializerFactory;
            logger = log;

            // Proxies are what make lazy loading work for the virtual navigation properties, such
            // as Compatibility.Firmware.
            Configuration.ProxyCreationEnabled = true;
            Configuration.LazyLoadingEnabled=true;
        }
    }
}
