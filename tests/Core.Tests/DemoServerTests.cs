using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Safety;
using Core.Services;
using Core.Utils;
using Tests.Shared;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The demo server over the drive files shipped in Core's Resources/TestData (copied beside
    /// Core.dll), as OpcServerModule.CreateDemoServer builds it and Initialize registers it.
    /// </summary>
    public sealed class DemoServerTests : IDisposable
    {
        static readonly string Shipped = Path.Combine(Path.GetDirectoryName(typeof(FakeOpcServerFromFile).Assembly.Location), "Resources", "TestData");

        readonly string dir = Path.Combine(Path.GetTempPath(), "demoserver-" + Guid.NewGuid().ToString("N"));
        readonly IUnityContainer container = new UnityContainer();

        public DemoServerTests()
        {
            var logger = new CustomLoggerLog4Net();
            Logger.Instance = logger;
            container.RegisterInstance<ICustomLogger>(logger);
            // The drive files only: the parameter file goes through RepositoryViewModel.Load, which
            // names InstanceContainer's WPF-typed localization and so does not run under Mono.
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(Shipped, "*.xml"))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DemoServerListsTheShippedDrivesAndReadsAndWritesTheirValues()
        {
            var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            container.RegisterInstance<IServer>(server);
            try
            {
                var drives = server.GetDrives().Cast<FakeOpcDrive>().ToList();
                Assert.Equal(new[] { "Demo drive 1 (0.1)", "Demo drive 2 (0.2)" }, drives.Select(d => d.Name).OrderBy(n => n));
                var drive = drives.Single(d => d.DriveNode == 2);
                Assert.Same(drive, server.GetDrive(0, 2));
                Assert.Equal("DCT880", drive.Properties.ProductFamily);
                Assert.Equal("(0.2)", drive.GetDriveAddress());

                Assert.Equal(new object[] { false, "Demo drive 1" }, server.ReadValues(new[] { "{0}{1}Status.Running", "{0}{1}Info.Drive Name" }, false));

                // The control toolbar's start writes through the item, which the server lets through
                // for a connected drive and echoes back.
                drive.Start();
                var start = drive.OpcGroups.GetChild("Control").GetItem("Start");
                Assert.Equal(ParameterWriteResult.Success, start.LastWriteError);
                Assert.Equal(true, start.Value);
                Assert.Same(start, server.GetDataItem("{0}{2}Control.Start"));
            }
            finally
            {
                server.ShutDown();
            }
        }

        /// <summary>
        /// The drive tree shows a module's item on a drive only where the icon service (as Core registers it) gives the
        /// item's id a position and lets it through; the ids are those the modules add through the register callback.
        /// </summary>
        [Fact]
        public void TheModulesDriveItemsAreShownOnEachDemoDrive()
        {
            var texts = Fake<ILocalizationProvider>.Of((name, args) => name == "GetTranslation" ? "[" + args[0] + "]" : null);
            container.RegisterInstance(texts);
            container.RegisterInstance(Fake<Core.Lib.Utils.IDriveAdapterContainer>.Of((name, args) => null));
            // The icons play no part in the rule (and their container's members are WPF-typed).
            container.RegisterFactory<IIconContainer>(c => null);
            container.RegisterInstance(Fake<IFsoSupportVerifier>.Of((name, args) => null));
            container.RegisterType<IIconService, IconService>(new ContainerControlledLifetimeManager());
            var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            server.ShutDown();
            var icons = container.Resolve<IIconService>();

            var ids = new[]
            {
                "FaultLoggerModule", "StrAktuellerZustand", "EnergyLoggerModule", "/GraphicalHost/WindowTitle", texts.GetTranslation("DriveWindowTitle"),
                "DriveNavigationBrowser", "BackupRestorePro", "BackupRestoreEntryModule", texts.GetTranslation("DCS880_AssistantModule"),
                texts.GetTranslation("DCTX80_ASSISTANT"), "/DrivesInstalledBase/CreateServiceReport", "/DrivesInstalledBase/DriveName_DIP",
                "/DrivesInstalledBase/DriveName_DIB", "/DrivesInstalledBase/DriveName_BLUETOOTHDRIVE", "DriveDisconnectionItem", "NextgenAp"
            };
            // Each demo drive as the tree's items hold it (Core's Drive over the demo drive, which does not load under
            // Mono: its parameter source reads the WPF-typed Helpers), by the type and name the demo drive gives.
            var drives = server.GetDrives().Cast<FakeOpcDrive>()
                .Select(d => Fake<IUiDrive>.Of((name, args) => name == "get_Type" ? d.Type : name == "get_Name" ? d.Name : null)).ToList();
            Assert.Equal(2, drives.Count);
            foreach (var drive in drives)
            {
                Assert.All(ids, id => Assert.True(icons.IsModuleVisible(drive, id), id + " on " + drive.Name));
                // An id with no position stays hidden.
                Assert.False(icons.IsModuleVisible(drive, "NoSuchModule"));
            }

            // Each has its own place in the tree, and with no drive the items are hidden.
            Assert.Equal(ids.Length, ids.Select(icons.GetModulePosition).Distinct().Count());
            Assert.False(icons.IsModuleVisible(null, "FaultLoggerModule"));
        }

        /// <summary>Core's drive over a device that drops and comes back reports the return as a connect.</summary>
        [Fact]
        public void CoreDriveReportsAReconnectAsAConnect()
        {
            EventHandler<ConnectionChangedEventArgs> device = null;
            var drive = new Core.Services.Drive(Fake<IDeviceDrive>.Of((name, args) =>
            {
                if (name == "add_ConnectionChanged") device = (EventHandler<ConnectionChangedEventArgs>)args[0];
                return null;
            }));
            var raised = new List<ConnectionChangedEventArgs>();
            drive.ConnectionChanged += (s, e) => raised.Add(e);

            device(null, new ConnectionChangedEventArgs("d", 0, 1, false, ConnectionEventType.ConnectedStatusChanged));
            device(null, new ConnectionChangedEventArgs("d", 0, 1, true, ConnectionEventType.ConnectedStatusChanged));

            Assert.Equal(new[] { ConnectionEventType.Disconnected, ConnectionEventType.CommonConnect }, raised.Select(e => e.EventType).ToArray());
            Assert.True(raised[1].IsConnected);
        }

        [Fact]
        public void LocalControlSwitchesOnAShippedDemoDrive()
        {
            var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            server.ShutDown();
            var drive = (FakeOpcDrive)server.GetDrive(0, 1);

            drive.SetLocalControl(true);

            var item = drive.OpcGroups.GetChild("SYSTEM DATA").GetItem("LOCALSTATUS");
            Assert.True(item.OnLine);
            Assert.Equal(new object[] { true }, server.ReadValues(new[] { item.OpcAddress }, false));
        }

        [Fact]
        public void FaultLoggerReadsTheShippedEntriesOfADemoDrive()
        {
            var server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            server.ShutDown();
            // What the fault logger's view model reads from the drive it is attached to.
            var drive = (FakeOpcDrive)server.GetDrive(0, 2);
            var messages = drive.GetFaultLogger().GetMessages();

            Assert.Equal(new[] { "A7EE", "3210" }, messages.Select(m => m.Fault));
            Assert.All(messages, m => Assert.Equal(drive.Name, m.Drive));
            var active = Assert.IsType<Core.Modules.FaultLogger.FaultLogMessageACS800>(messages[0]);
            Assert.Equal("Active", active.Status);
            Assert.Equal("Warning: ", active.Type);
            Assert.Equal(new TimeSpan(0, 8, 15, 30, 250), active.DriveTime);
        }
    }
}
