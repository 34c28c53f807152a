using System;
using System.Collections.Concurrent;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Utils;
using FirmwareManager.SwCompatibility;
using FirmwareManager.SwCompatibility.Interfaces;
using FirmwareManager.SwCompatibility.Managers;
using FirmwareManager.SwCompatibility.Managers.Initializers;
using Unity;
using Xunit;

namespace FirmwareManager.Tests
{
    /// <summary>
    /// The compatibility database's connection string as SwCompatibilityDbContextFactory takes it: from
    /// the securedSettings of the Pro shell's exe configuration (this project's configuration), through
    /// Core's secured-section provider as the bootstrapper registers it, then the data-directory manager.
    /// Under Mono the database is opened through the package's Linux SQLite interop, which this project
    /// copies beside the tests (see its project file).
    /// </summary>
    // One test changes the working directory, so these run when no other test does.
    [Collection(nameof(SwCompatibilityDatabaseTests))]
    public class SwCompatibilityDatabaseTests
    {
        private static IConfigurationSettingsProvider ShellSettings()
        {
            var providerType = typeof(IConfigurationSettingsProvider).Assembly.GetType("Core.Utils.SettingsProviders.SecuredSectionSettingsProvider");
            return (IConfigurationSettingsProvider)Activator.CreateInstance(providerType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new CustomLoggerLog4Net() }, null);
        }

        [Fact]
        public void ShellConfigurationNamesALocalDatabaseFile()
        {
            string connectionString = new DataDirectoryManager().Update(ShellSettings()["SwCompatibilityConnectionString"]);

            Assert.Equal("SwCompatibility.db", new SQLiteConnectionStringBuilder(connectionString).DataSource);
        }

        /// <summary>
        /// The reader's context as the registrations make it on a fresh working directory: with the
        /// CreateIfNotExists initializer over the seed-data provider, its SQLite database opened through
        /// the native interop. Under Mono this is as far as the context runs: Entity Framework's model
        /// building reads every type of this assembly, and Mono cannot load the WPF-typed ones; the rest
        /// of the job (creating, seeding, the demo drives' compatibility check) was run on a WPF-free
        /// build of the same classes, outside the tree.
        /// </summary>
        [Fact]
        public void ReaderContextGetsTheSeedingInitializerAndOpensAFreshDatabase()
        {
            // Entity Framework looks for a DbConfiguration among the context assembly's types (there is
            // none) and catches the load failures of its WPF-typed classes; Mono's Assembly.DefinedTypes
            // is lazy, so there they escape the catch: the assembly is marked as already looked at.
            var manager = typeof(DbConfiguration).Assembly.GetType("System.Data.Entity.Infrastructure.DependencyResolution.DbConfigurationManager");
            object instance = manager.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            ((ConcurrentDictionary<Assembly, object>)manager.GetField("_knownAssemblies", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance))
                .TryAdd(typeof(SwCompatibilityDbContext).Assembly, null);
            string workingDirectory = Path.Combine(Path.GetTempPath(), "swcompatibility-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workingDirectory);
            string previousDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = workingDirectory;
            var container = new UnityContainer();
            try
            {
                container.RegisterInstance<ICustomLogger>(new CustomLoggerLog4Net());
                container.RegisterInstance(ShellSettings());
                container.AddNewExtension<FirmwareManagerBootstrapperExtension>();
                var initializerFactory = container.Resolve<IDatabaseInitializerFactory<SwCompatibilityDbContext>>(nameof(DatabaseInitializationStrategy.CreateIfNotExists));
                container.Resolve<ISwCompatibilityDBReader>();

                Assert.IsType<SwCompatibilityIfNotExistsDbInitializer>(initializerFactory.Create(new DbModelBuilder()));
                using (var context = container.Resolve<ISwCompatibilityDbContextFactory>().Create(initializerFactory))
                {
                    context.Database.Connection.Open();
                }
                Assert.True(File.Exists(Path.Combine(workingDirectory, "SwCompatibility.db")));
            }
            finally
            {
                container.Dispose();
                Environment.CurrentDirectory = previousDirectory;
                Directory.Delete(workingDirectory, true);
            }
        }
    }

    [CollectionDefinition(nameof(SwCompatibilityDatabaseTests), DisableParallelization = true)]
    public sealed class SwCompatibilityDatabaseCollection
    {
    }
}
