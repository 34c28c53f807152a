using System;
using System.Configuration;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.Xml;
using Core.Modules.UpdateCheck;
using Core.Utils;
using ServiceStandIns;
using Unity;
using Xunit;

namespace Shells.Tests
{
    /// <summary>
    /// Help > Check for updates (and the silent check at start) against the update record's stand-in
    /// (stubs/ServiceStandIns): the update checker, its record reader, HTTP reader and XML provider as Core and
    /// Core.Lib register them, the record's location from the Pro shell's configuration (this project's) through
    /// Core's secured-section provider, and each shell's program info as its bootstrapper makes it. The stand-in
    /// serves its shipped record files, under its own address, on a free loopback port in place of the configured one.
    /// </summary>
    public sealed class UpdateCheckTests : IDisposable
    {
        static readonly string Here = Path.GetDirectoryName(typeof(UpdateCheckTests).Assembly.Location);

        readonly string dir = Path.Combine(Path.GetTempPath(), "updaterecord-" + Guid.NewGuid().ToString("N"));
        readonly IUnityContainer container = new UnityContainer();
        readonly UpdateRecordServer server;
        readonly string location;

        public UpdateCheckTests()
        {
            var logger = new CustomLoggerLog4Net();
            var core = typeof(IUpdateChecker).Assembly;
            var configured = (IConfigurationSettingsProvider)Activator.CreateInstance(core.GetType("Core.Utils.SettingsProviders.SecuredSectionSettingsProvider", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { logger }, null);
            location = configured["DriveComposerMetaRecordLocation.URL"];
            Assert.True(new Uri(location).IsLoopback);

            server = new UpdateRecordServer(dir, 0);
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(Path.Combine(Here, "UpdateRecord")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }

            server.Start();

            container.RegisterInstance<ICustomLogger>(logger);
            container.RegisterInstance<IConfigurationSettingsProvider>(new OnPort(configured, server.Port));
            container.RegisterType<IFileSystem, FileSystem>();
            container.RegisterType<IXmlDataProvider, XmlDataProvider>();
            container.RegisterType<IXmlReaderProvider, XmlReaderProvider>();
            container.RegisterType<IXmlWriterProvider, XmlWriterProvider>();
            container.RegisterType<IUpdateChecker, UpdateChecker>();
            container.RegisterType<IDriveComposerMetaDataReader, DriveComposerMetaDataReader>();
            container.RegisterType(typeof(IHttpClientFactory), core.GetType("Core.Modules.UpdateCheck.HttpClientFactory", true));
            container.RegisterType<IHttpReader, HttpReader>();
        }

        public void Dispose()
        {
            server.Dispose();
            container.Dispose();
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("Apps.ProLevel", "Apps.ProLevel.ProGlobalInfo", "ds")]
        [InlineData("Drive-composer", "Apps.EntryLevel.EntryGlobalInfo", "dc")]
        public async Task EachShellIsToldOfTheNewerVersionOfItsOwnType(string shell, string programInfo, string type)
        {
            container.RegisterInstance((IGlobalInfo)Activator.CreateInstance(Assembly.Load(shell).GetType(programInfo, true), true));
            var checker = container.Resolve<IUpdateChecker>();

            Assert.True(await checker.IsNewerVersionAvailableAsync());

            var update = XDocument.Load(Path.Combine(dir, "DriveComposerMetaRecord.xml")).Descendants("Update").Single(u => (string)u.Element("Type") == type);
            // The stand-in names its own address in the location list and the record.
            Assert.Equal(((string)update.Element("Url")).Replace("{BaseAddress}", server.BaseAddress), checker.UpdatePackageDownloadLink);
            Assert.True(new Version((string)update.Element("Version")) > checker.CurrentDCVersion);

            // The shell's own configuration names the record read here.
            var own = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Here, shell + ".exe.config") }, ConfigurationUserLevel.None);
            Assert.Equal(location, ((AppSettingsSection)own.GetSection("securedSettings")).Settings["DriveComposerMetaRecordLocation.URL"].Value);
        }

        [Theory]
        [InlineData(ProgramType.DriveComposerPro)]
        [InlineData(ProgramType.DriveComposerEntry)]
        public async Task ANewerApplicationIsToldThereIsNoUpdate(ProgramType program)
        {
            container.RegisterInstance<IGlobalInfo>(new Newer(program));

            Assert.False(await container.Resolve<IUpdateChecker>().IsNewerVersionAvailableAsync());
        }

        sealed class Newer : IGlobalInfo
        {
            public Newer(ProgramType program) => Program = program;

            public Version AppVersion { get; } = new Version(99, 0);

            public string Location => Here;

            public ProgramType Program { get; }
        }

        /// <summary>The configured setting, on the stand-in's port.</summary>
        sealed class OnPort : IConfigurationSettingsProvider
        {
            readonly IConfigurationSettingsProvider settings;
            readonly int port;

            public OnPort(IConfigurationSettingsProvider settings, int port)
            {
                this.settings = settings;
                this.port = port;
            }

            public string this[string propertyName] => new UriBuilder(settings[propertyName]) { Port = port }.Uri.AbsoluteUri;
        }
    }
}
