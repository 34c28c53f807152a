using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Providers;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Xml;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.PreSendingWizard;
using Core.Modules.DrivesInstalledBase.Providers.Rest;
using Core.Modules.OpcServer.Wrapper;
using Core.Utils;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using ServiceStandIns;
using Unity;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The installed base's search and send against the REST service's stand-in (stubs/ServiceStandIns), through the
    /// connector's request, client and response factories as Core registers them. DibRestConnector itself does not
    /// load under Mono (each call reads Core's settings class, whose WindowState is a WPF type, and reports through
    /// WPF message boxes), so the test makes the calls its methods make (GetDriveAsync, GetDriveComposerServiceEventsAsync,
    /// GetTemplateFileAsync, the service-event SendParameterBackupAsync) on the address its setting DibServerUrlRest
    /// gives, here the stand-in's on a free loopback port, with the code its sign-in takes from the log-in page.
    /// </summary>
    public sealed class InstalledBaseTests : IDisposable
    {
        static readonly string Here = Path.GetDirectoryName(typeof(InstalledBaseTests).Assembly.Location);

        readonly IUnityContainer container = new UnityContainer();
        readonly InstalledBaseService service = new InstalledBaseService(Path.Combine(Here, "InstalledBase", "Drives"), Path.Combine(Here, "InstalledBase", "Templates"), 0);

        public InstalledBaseTests()
        {
            service.Start();
            var core = typeof(IDibRestConnector).Assembly;
            container.RegisterInstance<ICustomLogger>(new CustomLoggerLog4Net());
            container.RegisterType(typeof(IDibRestRequestFactory), core.GetType("Core.Modules.DrivesInstalledBase.Providers.Rest.DibRestRequestFactory", true));
            container.RegisterType(typeof(IRestResponseFactory), core.GetType("Core.Modules.DrivesInstalledBase.Providers.Rest.RestResponseFactory", true));
            // The client factory's settings (the section's DibServerUrlRest) serve only its Create, which the connector does not call.
            // The service report's event factories and the wizard's value provider.
            foreach (var name in new[] { "DriveComposerServiceEventFactory", "ServiceEventEndCustomerFactory", "ServiceEventFieldServiceEngineerFactory",
                "ServiceEventSiteFactory", "ServiceEventWarrantyFactory", "ServiceEventFaultFactory", "OnSiteActivitiesFactory", "CommissioningFactory",
                "FaultFactory", "AttachmentFactory", "ServiceEventServiceProviderFactory", "MaterialCodeInstalledFactory", "ServiceEventReplacedPartFactory" })
            {
                var factory = core.GetType("Core.Modules.DrivesInstalledBase.Providers.ExternalTypes." + name, true);
                container.RegisterType(factory.GetInterfaces().Single(i => string.Equals(i.Name, "I" + name, StringComparison.OrdinalIgnoreCase)), factory);
            }
            container.RegisterType(typeof(IWizardComponentValueProvider), core.GetType("Core.CustomWizard.Providers.WizardComponentValueProvider", true));
            container.RegisterInstance((IRestClientFactory)Activator.CreateInstance(core.GetType("Core.Modules.DrivesInstalledBase.Providers.Rest.DibRestClientFactory", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null }, null));
        }

        public void Dispose()
        {
            service.Dispose();
            container.Dispose();
        }

        IDibRestRequestFactory Requests => container.Resolve<IDibRestRequestFactory>();

        [Fact]
        public async Task TheShippedDemoDrivesAreFoundByTheirSerialNumbersAndAnUnknownOneIsNot()
        {
            string code = SignIn();

            var serialNumbers = new List<string>();
            foreach (var drive in DemoDrives())
            {
                // The drive item's search asks the drive for its serial number (the drive service's Drive hands the call to
                // the demo drive; Drive itself does not load under Mono, its parameter source reads the WPF-typed Helpers).
                var serialNumber = drive.GetDeviceInfo(DevInfoCode.SERIAL).ValueString;
                serialNumbers.Add(serialNumber);
                var found = await Call(Requests.CreateDriveRestParameters(code, serialNumber, new DIBuserProfile()));
                Assert.Equal(RestResponseCode.Ok, found.Code);
                Assert.Equal(serialNumber, found.Data.SerialNumber);
                Assert.Equal(drive.Properties.Kind, found.Data.ShortTypeCode);
            }
            Assert.Equal(new[] { "DEMO00001", "DEMO00002" }, serialNumbers.OrderBy(n => n));

            var unknown = await Call(Requests.CreateDriveRestParameters(code, "NOSUCHDRIVE", new DIBuserProfile()));
            Assert.Equal(RestResponseCode.Error, unknown.Code);
            Assert.Null(unknown.Data);
            Assert.Contains("NOSUCHDRIVE", unknown.Message);

            // Without the sign-in's code the service answers Unauthorized, on which the connector signs in again.
            var refused = await Call(Requests.CreateDriveRestParameters(null, "DEMO00001", new DIBuserProfile()));
            Assert.Equal(RestResponseCode.Unauthorized, refused.Code);
        }

        [Fact]
        public async Task AServiceEventSentIsThenListedWithItsDrive()
        {
            string code = SignIn();
            var serialNumber = (string)DemoDrives().First().OpcGroups.GetChild("Info").GetItem("Serial Number").Value;
            // The service report's wizard on the template downloaded, its fields filled in, made into the event as ServiceEventDibSender does.
            var configuration = await Template(code);
            var values = new Dictionary<string, string> { { "SerialNumber", serialNumber }, { "EventType", "Maintenance" }, { "ReportingDate", "2026-12-13T10:30:00" }, { "Description", "Fan replaced" } };
            configuration.Pages[0].Components.ForEach(c => c.Value = values[c.DataTarget.Split('/')[1]]);
            var factory = container.Resolve<IDriveComposerServiceEventFactory>();
            factory.Initialize(container.Resolve<IWizardComponentValueProvider>(), DibSenderInputArgs.Factory.Create(configuration, DIBDriveStructure.Factory.Create(serialNumber)));
            var serviceEvent = factory.Create();

            var sent = await Call(Requests.CreateServiceEventRestParameters(code, serviceEvent, new DIBuserProfile()));
            Assert.Equal(RestResponseCode.Ok, sent.Code);
            Assert.Empty(sent.Data);

            var listed = await Call(Requests.CreateDriveComposerServiceEventsRestParameters(code, serialNumber, new DIBuserProfile()));
            Assert.Equal(RestResponseCode.Ok, listed.Code);
            var kept = Assert.Single(listed.Data);
            Assert.Equal(new object[] { serialNumber, "Maintenance", "Fan replaced", new DateTime(2026, 12, 13, 10, 30, 0) }, new object[] { kept.SerialNumber, kept.EventType, kept.Description, kept.ReportingDate });
        }

        [Fact]
        public async Task TheServiceReportTemplateDownloadedIsReadAsItsWizardConfigurations()
        {
            var configuration = await Template(SignIn());

            Assert.Equal(new[] { "ServiceReport", "en" }, new[] { configuration.FileName, configuration.LangIdentifier });
            Assert.NotEmpty(configuration.Pages);
        }

        /// <summary>The service report's template as the wizard reads it from the service.</summary>
        async Task<Core.CustomWizard.Models.WizardConfiguration> Template(string code)
        {
            var template = await Call(Requests.CreateTemplateFileRestParameters(code, new DIBuserProfile()));
            Assert.Equal(RestResponseCode.Ok, template.Code);

            var logger = container.Resolve<ICustomLogger>();
            var fileSystem = new FileSystem();
            return Assert.Single(new WizardConfigurationProvider(fileSystem, logger, new XmlDataProvider(fileSystem, new XmlReaderProvider(), new XmlWriterProvider(), logger), null).LoadFromZip(template.Data));
        }

        /// <summary>
        /// The sign-in as its browser window goes through it: the log-in page sends the browser to the end address,
        /// whose code the pre-sending wizard's authentication page reads (DibAuthenticationProvider reads the same key).
        /// </summary>
        string SignIn()
        {
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var answer = browser.GetAsync(service.BaseAddress + "Login?user=engineer").Result;
                string code = new AuthenticationViewModel(null) { Response = answer.Headers.Location }.Code;
                Assert.False(string.IsNullOrEmpty(code));
                return code;
            }
        }

        /// <summary>The connector's call: a client for the address DibServerUrlRest names, the request, the answer read.</summary>
        async Task<EncodedRestResponse<T>> Call<T>(DibRestParameters<T> parameters)
        {
            var client = container.Resolve<IRestClientFactory>().CreateRestSharpClient(RestClientStateFactory.CreateRestClientState($"{service.BaseAddress.TrimEnd('/')}/"));
            var result = await client.CallService(parameters, CancellationToken.None);
            return container.Resolve<IRestResponseFactory>().Create<T>(result.Item1, result.Item2.Content);
        }

        /// <summary>The demo server's drives, from its shipped drive files.</summary>
        IEnumerable<FakeOpcDrive> DemoDrives()
        {
            string dir = Path.Combine(Path.GetTempPath(), "demodrives-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                foreach (var file in Directory.GetFiles(Path.Combine(Here, "Resources", "TestData"), "*.xml"))
                {
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                }

                var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
                server.ShutDown();
                var drives = server.GetDrives().Cast<FakeOpcDrive>().ToList();
                Assert.NotEmpty(drives);
                return drives;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
