using System;
using System.Data.SQLite;
using System.Reflection;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Utils;
using FirmwareManager.SwCompatibility.Managers;
using Xunit;

namespace FirmwareManager.Tests
{
    /// <summary>
    /// The compatibility database's connection string as SwCompatibilityDbContextFactory takes it: from
    /// the securedSettings of the Pro shell's exe configuration (this project's configuration), through
    /// Core's secured-section provider as the bootstrapper registers it, then the data-directory manager.
    /// Opening the context does not run under Mono (Entity Framework's scan of this WPF assembly's types
    /// fails there, and the package gives no Linux SQLite interop for .NET Framework).
    /// </summary>
    public class SwCompatibilityDatabaseTests
    {
        [Fact]
        public void ShellConfigurationNamesALocalDatabaseFile()
        {
            var providerType = typeof(IConfigurationSettingsProvider).Assembly.GetType("Core.Utils.SettingsProviders.SecuredSectionSettingsProvider");
            var settings = (IConfigurationSettingsProvider)Activator.CreateInstance(providerType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new CustomLoggerLog4Net() }, null);

            string connectionString = new DataDirectoryManager().Update(settings["SwCompatibilityConnectionString"]);

            Assert.Equal("SwCompatibility.db", new SQLiteConnectionStringBuilder(connectionString).DataSource);
        }
    }
}
