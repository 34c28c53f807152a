/*
 * Reads DriveWindow parameter text through DriveWindowParameterFileReader and wraps the groups in
 * FileParameterSourceACSM1, then checks reading, value conversion, the parse rules, the drive
 * selection view model and writes through the demo server. Read turns text into
 * DriveStudioFileData, and Load wraps the given rows in the fixed Header and a closing
 * EndOfDataChain, so each test supplies only parameter rows. The Unity container and a temporary
 * folder are made in the constructor and released in Dispose. xUnit builds a new instance for each
 * test, so neither is shared between tests. DemoServer and RegisterDriveServices add the
 * registrations a test needs before it resolves anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.Import;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Tests.Shared;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The parameter browser's services over a saved parameter file and over the demo server
    /// (FakeOpcServerFromFile), joined as the bootstrapper and the OPC server module join them.
    /// RepositoryViewModel.Load itself cannot run under Mono (it names the WPF-typed localization
    /// of InstanceContainer), so its ".drv" branch is taken here step by step.
    /// </summary>
    public sealed class ParameterBrowserTests : IDisposable
    {
        /// <summary>
        /// Prefix of every parsed text: the tool's header line, a control board block naming the
        /// ACSM1 product family, and group 10 "Start", which each row's
        /// "&lt;ParameterPrefix&gt;.10.n" address falls into.
        /// </summary>
        const string Header = "[DriveWindow 2.0 Properties]\nEndOfDataChain\nControlBoard\n<ProductFamily>;;;ACSM1\nEndOfDataChain\nGroup;10:Start\n";

        /// <summary>
        /// A fresh folder name for each test instance, so tests running side by side do not share
        /// files; the demo server is pointed at it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
        readonly IUnityContainer container = new UnityContainer();

        public ParameterBrowserTests()
        {
            Directory.CreateDirectory(dir);
            // BaseBootstrapper.ConfigureContainer
            var logger = new CustomLoggerLog4Net();
            Logger.Instance = logger;
            container.RegisterInstance<ICustomLogger>(logger);
        }

        public void Dispose()
        {
            container.Dispose();
            // Deletes the folder with everything the demo server wrote into it; the container is
            // disposed first.
            Directory.Delete(dir, true);
        }

        static DriveStudioFileData Read(string text)
        {
            var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            // A ParameterFileException from the reader is left to the caller; the header tests
            // rely on it.
            return new DriveWindowParameterFileReader().ReadParameterData(reader, "drive.drv");
        }

        static IDriveParameterSource Load(string rows)
        {
            // RepositoryViewModel.Load, ".drv"
            var data = Read(Header + rows + "EndOfDataChain\n");
            return new FileParameterSourceACSM1(data.ParameterGroupList, data.DriveProperties);
        }

        IServer DemoServer()
        {
            // OpcServerModule.CreateDemoServer, then Initialize registers the server.
            IServer server = new FakeOpcServerFromFile(container, container.Resolve<ICustomLogger>(), dir);
            // RegisterInstance followed by Resolve hands back that same object, so every later
            // resolve of IServer in the test gets the demo server.
            container.RegisterInstance(server);
            return container.Resolve<IServer>();
        }

        [Fact]
        public void AcsX80DrivePropertiesCreatorResolvesThroughTheBootstrapperRegistrations()
        {
            // BaseBootstrapper adds CoreLibBootstrapperExtension; CoreBootstrapperExtension registers the creator.
            container.AddNewExtension<CoreLibBootstrapperExtension>();
            // The assertion shows that the creator's constructor dependencies are met by what the
            // extension registers.
            container.RegisterType<IDrivePropertiesCreatorACSX80, DrivePropertiesCreatorACSX80>();

            Assert.IsType<DrivePropertiesCreatorACSX80>(container.Resolve<IDrivePropertiesCreatorACSX80>());
        }

        [Fact]
        public void ParameterOfAFileIsReadAndWritten()
        {
            // One row: "Speed ref" at group 10 index 2, value 120, limits 0 to 1500.
            var source = Load("Par:Speed ref;<ParameterPrefix>.10.2;0;120;0;1500;\n");

            var parameter = source.GetParameterViewModel(10, 2);
            Assert.Same(source, parameter.ParentParameterSource);
            Assert.Equal("Speed ref", source.GetParameterName(10, 2));
            Assert.Equal(120.0, parameter.ValueAsObject);

            // What the value column hands over is text, converted by the drive type's view model.
            parameter.Value = "750";

            // The text "750" is held as the number 750.0 and is read back through a new lookup,
            // while an unknown index or group gives null.
            Assert.Equal(750.0, source.GetParameterViewModel(10, 2).ValueAsObject);
            Assert.Null(source.GetParameterViewModel(10, 99));
            Assert.Null(source.GetParameterViewModel(11, 2));
        }

        [Fact]
        public void BinaryTextOfEachDriveTypeIsWrittenAsItsNumber()
        {
            var source = Load("Par:Speed ref;<ParameterPrefix>.10.2;0;120;0;1500;\n");
            var parameter = source.GetParameterViewModel(10, 2);

            // The "#b" prefix marks binary text for this source's view model, so 101 is 5.
            parameter.Value = "#b101";
            Assert.Equal(5.0, parameter.ValueAsObject);

            // ParameterReader's view models of an ACS800 and an ACSX80 file's parameter.
            new ParameterViewModelACS800(parameter.Parameter).Value = "@a110";
            Assert.Equal(6.0, parameter.ValueAsObject);
            new FileParameterViewModelACSX80(parameter.Parameter).Value = "2#111";
            Assert.Equal(7u, parameter.ValueAsObject);
        }

        [Fact]
        public void ParameterSelectionListsTheAuthenticatedDrivesAndTheFirstOnesGroups()
        {
            // The shipped demo drives cannot be listed under Mono (the drive service wraps each in
            // a Drive, which asks FakeOpcDrive for its parameter source, which reads the WPF-typed
            // Helpers), so the server hands out drives that answer as a connected drive does.
            var source = Load("Par:Speed ref;<ParameterPrefix>.10.2;0;120;0;1500;\n");
            // Local fake drive: it answers its name, node, login state and parameter source, and
            // every other member returns null.
            IDeviceDrive Drive(int node, bool authenticated) => Fake<IDeviceDrive>.Of((n, a) =>
                n == "get_Name" ? "Drive " + node : n == "get_DriveNode" ? node : n == "get_IsUserAuthenticated" ? authenticated
                : n == "GetParameterSource" ? source : (object)null);
            var drives = new[] { Drive(1, false), Drive(2, true), Drive(3, true) };
            // The server gives a parameter source only for node 2, the first authenticated drive,
            // which the selection shows first.
            container.RegisterInstance(Fake<IServer>.Of((n, a) =>
                n == "GetDrives" ? drives.ToList() : n == "GetParameterSource" && (int)a[1] == 2 ? source : null));
            // CoreBootstrapperExtension's drive services (the TLS check and certificate manager only
            // answer dialogs; the active drive service names the WPF-typed InstanceContainer).
            RegisterDriveServices();

            // What the monitor's add signal and the browser's Add parameter resolve (Unity's own
            // build looks at its dialog methods, which name WPF types that Mono lacks).
            var selection = new DriveParameterSelectionViewModel(container.Resolve<IDriveService>(), container.Resolve<IServer>());

            // Drive 1 is left out because it is not authenticated; the group list is the source's
            // one group, 10.
            Assert.Equal(new[] { "Drive 2", "Drive 3" }, selection.Drives.Select(d => d.Name));
            Assert.Same(source, selection.DriveParameterSource);
            Assert.Equal(new[] { 10 }, selection.GroupList.Select(g => g.Index));
            Assert.Empty(selection.SelectedParameters);
        }

        private void RegisterDriveServices()
        {
            // The drive service's collaborators are registered as instances before the
            // DriveService and BluetoothConnection types, each of which is a single instance in
            // this container.
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance(Fake<ITLSVersionCheck>.Of((n, a) => null));
            container.RegisterInstance(Fake<ICertificateManager>.Of((n, a) => null));
            container.RegisterInstance(Fake<IActiveDriveService>.Of((n, a) => null));
            container.RegisterType<IDriveService, DriveService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBluetoothConnection, BluetoothConnection>(new ContainerControlledLifetimeManager());
        }

        [Fact]
        public void ParameterSelectionKeepsTheChosenDriveWhenAnAuthenticationChanges()
        {
            // Two sources that differ only in the value of parameter 10.2 (120 and 60), so the
            // assertion can tell which drive's source is selected.
            var sources = new[] { Load("Par:Speed ref;<ParameterPrefix>.10.2;0;120;0;1500;\n"), Load("Par:Speed ref;<ParameterPrefix>.10.2;0;60;0;1500;\n") };
            EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs> changed = null;
            // Each fake drive adds or removes the handlers of UserAuthenticationStateChanged on
            // the shared changed delegate, so the test can raise the event as a drive would.
            IDeviceDrive Drive(int node) => Fake<IDeviceDrive>.Of((n, a) =>
            {
                if (n == "add_UserAuthenticationStateChanged") changed += (EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs>)a[0];
                if (n == "remove_UserAuthenticationStateChanged") changed -= (EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs>)a[0];
                return n == "get_Name" ? "Drive " + node : n == "get_DriveNode" ? node : n == "get_IsUserAuthenticated" ? true
                    : n == "GetParameterSource" ? sources[node - 2] : (object)null;
            });
            var drives = new[] { Drive(2), Drive(3) };
            container.RegisterInstance(Fake<IServer>.Of((n, a) =>
                n == "GetDrives" ? drives.ToList() : n == "GetParameterSource" ? sources[(int)a[1] - 2] : null));
            RegisterDriveServices();
            var selection = new DriveParameterSelectionViewModel(container.Resolve<IDriveService>(), container.Resolve<IServer>());

            // The user picks the second drive; then a drive's login state changes.
            selection.SetParameterDataSource(selection.Drives[1]);
            // The change is raised on the first drive, which must not move the selection back to
            // it.
            changed(drives[0], new Core.Lib.Events.UserAuthenticationStateChangedEventArgs(null, default));

            Assert.Same(sources[1], selection.DriveParameterSource);
        }

        [Fact]
        public void AGroupExpandedAgainInTheFilteredSelectionListsEachParameterOnce()
        {
            // DriveParameterSelectionDialog.Expander_Expanded loads the group on every expand.
            var source = Load("Par:Speed ref;<ParameterPrefix>.10.2;0;120;0;1500;\n");
            // The group wraps group 10 of the source; filtering by the parameter's own type keeps
            // that one parameter.
            var group = new BitPointerGroup(source.GroupList[0], source);
            var types = new List<DriveParameterType> { source.GetParameterViewModel(10, 2).Parameter.Type };

            group.LoadAndFilterParameters(types);
            group.LoadAndFilterParameters(types);

            // Index 2 appears once after both loads, so the second load does not add to the list.
            Assert.Equal(new[] { 2 }, group.ParameterList.Select(p => p.Index));
        }

        /// <summary>
        /// Each row is parsed under Header, and null means the reader drops the row. A "0x" value
        /// is read as hex (0xa0 is 160), a non-numeric value stays text, and a row without its
        /// closing semicolon is dropped. A non-numeric third field drops the row, a row without
        /// "Par:" keeps its value with an empty name, and an address without
        /// "&lt;ParameterPrefix&gt;" is dropped.
        /// </summary>
        [Theory]
        [InlineData("Par:Hex;<ParameterPrefix>.10.1;0;0xa0;0;1000;", 160.0)]
        [InlineData("Par:Text;<ParameterPrefix>.10.1;0;abc;0;1;", "abc")]
        [InlineData("Par:Short;<ParameterPrefix>.10.1;0;1;0;1", null)]
        [InlineData("Par:BadNumber;<ParameterPrefix>.10.1;x;1;0;1;", null)]
        [InlineData("NoColon;<ParameterPrefix>.10.1;0;5;0;9;", 5.0)]
        [InlineData("Par:NoPrefix;10.1;0;5;0;9;", null)]
        public void FileRowsFollowTheParseRules(string row, object value)
        {
            var group = Read(Header + row + "\nEndOfDataChain\n").ParameterGroupList[0];

            if (value == null)
            {
                Assert.Empty(group.ParameterList);
                return;
            }
            var parameter = Assert.Single(group.ParameterList).Parameter;
            Assert.Equal(value, parameter.Value);
            // The expected name is the text between "Par:" and the first semicolon, or empty when
            // the row lacks that prefix.
            Assert.Equal(row.StartsWith("Par:") ? row.Substring(4, row.IndexOf(';') - 4) : "", parameter.Name);
        }

        [Fact]
        public void AnAcsX80BitPointerHoldingTheConstantTrueShowsIt()
        {
            Assert.Equal("C.True", new Core.Modules.ParameterBrowser.BitPointerACSX80(0x20000001u).ToString());
        }

        [Fact]
        public void ValueListAndLimitsAreRead()
        {
            // The fields after the limits are a tab-separated value list, an empty field, and the
            // display decimals.
            var parameter = Read(Header + "Par:Mode;<ParameterPrefix>.10.3;0;1;0;2;Off\tOn\tAuto;;1\nEndOfDataChain\n")
                .ParameterGroupList[0].ParameterList[0].Parameter;

            Assert.Equal(new[] { "Off", "On", "Auto" }, parameter.ParameterList.Values.ConvertAll(v => v.Name));
            // Values are numbered from 0 in list order, so "Auto", the third, is 2.
            Assert.Equal(2u, parameter.ParameterList.Values[2].Value);
            Assert.Equal(0.0, parameter.Min);
            Assert.Equal(2.0, parameter.Max);
            Assert.Equal(1, parameter.DisplayDecimals);
        }

        [Theory]
        [InlineData("")]
        [InlineData("[Other tool Properties]\nGroup;10:Start\n")]
        public void AFileWithoutTheToolsHeaderIsNoParameterFile(string text)
        {
            // An empty text and a text with another tool's header are both refused with
            // NotParameterFile rather than read as an empty file.
            var error = Assert.Throws<ParameterFileException>(() => Read(text));
            Assert.Equal(ParameterFileException.ErrorCode.NotParameterFile, error.Error);
        }

        [Theory]
        [InlineData("{0}{1}Parameters.10.2", false)]
        [InlineData("{0}{1}SerialChannel.Baud", true)]
        [InlineData("no address", false)]
        public void WritesWithoutAConnectedDriveAreRefusedButForOfflineSettings(string address, bool written)
        {
            var server = DemoServer();
            var item = new DataItem { OpcAddress = address, Server = server };
            IDriveParameter parameter = new OpcParameterAdapterACSX80(item);

            // The value is kept only for the serial channel setting; a parameter address or text
            // that is no address leaves WriteResult false and the value null.
            parameter.Value = 42;

            Assert.Equal(written, parameter.WriteResult);
            Assert.Equal(written ? (object)42 : null, parameter.Value);
        }

        [Fact]
        public void UnknownAddressesGiveNoItem()
        {
            var server = (IOpcServer)DemoServer();

            // The demo server over an empty folder lists no drives, and neither an unknown address
            // nor an empty string gives an item.
            Assert.Empty(server.GetDrives());
            Assert.Null(server.GetDataItem("{0}{1}Unknown.Item"));
            Assert.Null(server.GetDataItem(""));
        }
    }
}
