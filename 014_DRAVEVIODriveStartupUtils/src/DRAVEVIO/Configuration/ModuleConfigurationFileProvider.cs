/*
 * Opens the configuration file given at construction, on first request, as a mapped machine
 * configuration, and caches it for later calls. Any load failure yields null instead of an
 * exception.
 */
namespace DRAVEVIO.Configuration
{
    using System.Configuration;
    using System.IO;
    using System.IO.Abstractions;

    public class ModuleConfigurationFileProvider : IModuleConfigurationFileProvider
    {
        private readonly string configurationFile;

        private readonly IFileSystem fileSystem;
        private Configuration configuration;

        public ModuleConfigurationFileProvider(IFileSystem fileSystem, string file)
        {
            this.fileSystem = fileSystem;
            this.configurationFile = file;
        }

        public Configuration GetConfiguration()
        {
            // A cached result is returned without touching the file again. A missing file or a
            // failed load leaves the cache null, so the next call tries again.
            if (configuration == null && this.fileSystem.File.Exists(this.configurationFile))
            {
                try
                {
                    var fileMap = new ConfigurationFileMap(this.configurationFile);
                    this.configuration = ConfigurationManager.OpenMappedMachineConfiguration(fileMap);
                }
                catch
                {
                    // Callers must handle a null result.
                    this.configuration = null;
                }
            }

            return this.configuration;
        }
    }
}
