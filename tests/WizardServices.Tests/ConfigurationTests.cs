/*
 * Checks that the security configuration provider reads the Active Directory forest URI from a
 * module configuration file. The file declares the driveStartup section group and its security
 * section, and holds the value as a param element. The test writes it to a temporary file and
 * deletes it afterwards.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.Configuration;
using DRAVEVIO.Configuration.Providers;
using Xunit;

namespace WizardServices.Tests
{
    /// <summary>The security section of a module's configuration file, as the provider reads it.</summary>
    public class ConfigurationTests
    {
        [Fact]
        public void SecurityProviderReadsTheForestFromTheModuleFile()
        {
            // A new Guid in the name keeps test runs from sharing a file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.WriteAllText(file, @"<?xml version=""1.0""?>
<configuration>
  <configSections>
    <sectionGroup name=""driveStartup"" type=""DRAVEVIO.Configuration.Sections.DriveStartupSectionGroup, DRAVEVIO.Configuration"">
      <section name=""security"" type=""DRAVEVIO.Configuration.Sections.Security.SecuritySection, DRAVEVIO.Configuration"" />
    </sectionGroup>
  </configSections>
  <driveStartup>
    <security>
      <param name=""ActiveDirectoryForestUri"" value=""forest.example"" />
    </security>
  </driveStartup>
</configuration>");
            try
            {
                // The provider reads through the file provider over the real file system.
                var provider = new SecurityConfigurationProvider(new ModuleConfigurationFileProvider(new FileSystem(), file));
                Assert.Equal("forest.example", provider.ActiveDirectoryForestUri);
            }
            finally
            {
                // Runs even when the assertion fails, so the temporary file is always removed.
                File.Delete(file);
            }
        }
    }
}
