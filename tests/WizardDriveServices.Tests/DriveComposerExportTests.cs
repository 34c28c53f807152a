/*
 * Builds an Autofac container from the configuration, connectivity and startup-services modules
 * plus the bootstrapper's extra registrations. Each test writes small export files into its own
 * temp folder and loads them through one reader. The .dcext reader reads a zip that holds a
 * document-structures XML, while the .dwx and .ddf readers read plain XML. Every reader gets its
 * SoftwareInfoProvider set after it is resolved and before Load. A last test feeds Core's
 * file-backed demo OPC server to the registered BoardFactory.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using Core.Modules.OpcServer.Wrapper;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Utils;
using Ionic.Zip;
using Xunit;

namespace WizardDrive.Tests
{
    /// <summary>
    /// The three parameter-file readers as the wizard's modules register them, with the board recognizer they register,
    /// on the shipped configuration (Repo\DDF: the software package version parameter; config\SoftwareTypes.xml: the
    /// demo drive's software). Each file holds two parameters, one of them that version, which names the board type.
    /// The board builder they register reads that version from each demo drive of Core's demo server.
    /// </summary>
    public class DriveComposerExportTests : IDisposable
    {
        /// <summary>
        /// The shipped Repo, config and Resources folders are found under the test output folder.
        /// </summary>
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets a fresh random folder that
        /// Dispose deletes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly IContainer container;

        public DriveComposerExportTests()
        {
            Directory.CreateDirectory(folder);
            var logger = new QuietLogger();
            var builder = new ContainerBuilder();
            // The modules are registered first. In Autofac the last registration of a service
            // becomes its default, so the instances registered below take precedence over any that
            // the modules also provide.
            builder.RegisterModule(new ConfigurationAutofacModule(logger));
            builder.RegisterModule<DriveConnectivityAutofacModule>();
            builder.RegisterModule<DriveStartupServicesAutofacModule>();
            // What the wizard's bootstrapper registers beside them: its module file, logger, parameter factory and software types.
            builder.RegisterInstance<IModuleConfigurationFileProvider>(new ModuleConfigurationFileProvider(new FileSystem(), Path.Combine(Bin, "Repo", "DDF")));
            builder.RegisterInstance<IDSLoggerManager>(logger);
            // SingleInstance means every resolve in this container shares one ParameterFactory.
            builder.RegisterType<ParameterFactory>().As<IParameterFactory>().SingleInstance();
            builder.RegisterInstance<ISoftwareInfoProvider>(new SoftwareInfoProvider(Path.Combine(Bin, "config", "SoftwareTypes.xml")));
            container = builder.Build();
        }

        public void Dispose()
        {
            container.Dispose();
            // The delete is recursive and takes every file the test wrote.
            Directory.Delete(folder, true);
        }

        // The software package version parameter (P.7.5) as a parameters file lists it: its address and raw value.
        private static object[] Version() => new object[] { new XElement("Address", "7.5."), new XElement("RawValue", "DCS880 1.0") };

        [Fact]
        public void AnExportOfTwoParametersReadsBoth()
        {
            // The document holds an empty xLPT and a DriveProgram with two parameters. The first
            // is writeable int32 group 46, index "1 Speed". The second is read-only string11 group
            // 7, index "5 Version", which carries the version elements.
            var reader = Load("drive.dcext", new XElement("Document", new XElement("xLPT"), new XElement("DriveProgram",
                Parameter("46", "1 Speed", "int32", "true"), Parameter("7", "5 Version", "string11", "false", Version()))));

            // Each address is the board type, then the group, then the number that leads the index
            // text: "46" and "1 Speed" give DCSDEMO.46.1. Sorting makes the check independent of
            // the reader's order, and "46" sorts before "7".
            Assert.Equal(new[] { "DCSDEMO.46.1", "DCSDEMO.7.5" }, reader.ListParameters().Select(p => p.Address.UnifiedForm).OrderBy(a => a));
            // The int32 type is read as a .NET int.
            Assert.Equal(typeof(int), reader.GetParameter("DCSDEMO.46.1").DataType);
        }

        [Fact]
        public void AnExportWhoseParametersSitInAGroupReadsThem()
        {
            // The same two parameters sit one level deeper, inside a Root named "Group", and are
            // still listed.
            var reader = Load("group.dcext", new XElement("Document", new XElement("xLPT"), new XElement("DriveProgram", new XElement("Root", new XElement("Nam", "Group"),
                Parameter("46", "1 Speed", "int32", "true"), Parameter("7", "5 Version", "string11", "false", Version())))));

            Assert.Equal(new[] { "DCSDEMO.46.1", "DCSDEMO.7.5" }, reader.ListParameters().Select(p => p.Address.UnifiedForm).OrderBy(a => a));
        }

        [Fact]
        public void AGroupThatTheExportLacksHasNoParameters()
        {
            // The application structure names only "Group", so asking for "Other" gives an empty
            // result rather than an error.
            var reader = Load("groups.dcext", new XElement("Document", new XElement("xLPT"), new XElement("DriveProgram",
                Parameter("7", "5 Version", "string11", "false", Version()), new XElement("ApplicationStructure", new XElement("Root", new XElement("Nam", "Group"))))));

            Assert.Empty(reader.ReadGroupParameters("Other"));
        }

        // Writes the document as a .dcext's document structure and loads it through the reader the modules register.
        private DriveComposerExportReader Load(string name, XElement document)
        {
            // Each call writes a new zip under the given name in the test folder.
            var file = Path.Combine(folder, name);
            using (var zip = new ZipFile())
            {
                // The zip holds only this entry, stored at the backslash path the reader looks up.
                zip.AddEntry(@"XMLs\XLPT\DocumentStructures.xml", document.ToString());
                zip.Save(file);
            }
            // A fresh reader is resolved for each load, and its provider is set before Load.
            var reader = container.Resolve<DriveComposerExportReader>();
            reader.SoftwareInfoProvider = container.Resolve<ISoftwareInfoProvider>();
            reader.Load(file);
            return reader;
        }

        /// <summary>
        /// Each parameter is a Root element with RID "P", the group as PID, the index text as GID,
        /// the type in NTP's NM attribute, the write flag in RW and the range 0 to 100. Any extra
        /// elements, such as the version's address and raw value, are appended to it.
        /// </summary>
        private static XElement Parameter(string group, string index, string type, string writeable, params object[] more) =>
            new XElement("Root", new XElement("RID", "P"), new XElement("PID", group), new XElement("GID", index),
                new XElement("NTP", new XAttribute("NM", type)), new XElement("RW", writeable), new XElement("Min", "0"), new XElement("Max", "100"), more);

        [Fact]
        public void ADriveWindowExportOfTwoParametersReadsBoth()
        {
            // A .dwx file is plain XML: DriveWindow, then Zip, then Store, holding one item per
            // application file.
            var file = Path.Combine(folder, "drive.dwx");
            // Only the first item, DRAVEVIOApplication.d2p, holds entries: the DINT speed P.46.1
            // and the TEXT version P.7.5. The second item has a file name and nothing else.
            new XElement("DriveWindow", new XElement("Zip", new XElement("Store",
                new XElement("item", new XElement("File", "DRAVEVIOApplication.d2p"),
                    Entry("P.46.1 Speed", "DINT", "true", "0"), Entry("P.7.5 Version", "TEXT", "false", "", Version())),
                new XElement("item", new XElement("File", "GlobalApplication.d2p"))))).Save(file);
            var reader = container.Resolve<DriveWindowExportReader>();
            reader.SoftwareInfoProvider = container.Resolve<ISoftwareInfoProvider>();

            reader.Load(file);

            Assert.Equal(new[] { "DCSDEMO.46.1", "DCSDEMO.7.5" }, reader.ListParameters().Select(p => p.Address.UnifiedForm).OrderBy(a => a));
            // The DINT entry is read as a .NET int, matching the int32 of the .dcext test.
            Assert.Equal(typeof(int), reader.GetParameter("DCSDEMO.46.1").DataType);
        }

        [Fact]
        public void ADriveWindowGroupThatTheExportLacksHasNoParameters()
        {
            var file = Path.Combine(folder, "groups.dwx");
            // Here the application file holds only the version entry, so no group named "Other"
            // exists.
            new XElement("DriveWindow", new XElement("Zip", new XElement("Store",
                new XElement("item", new XElement("File", "DRAVEVIOApplication.d2p"), Entry("P.7.5 Version", "TEXT", "false", "", Version())),
                new XElement("item", new XElement("File", "GlobalApplication.d2p"))))).Save(file);
            var reader = container.Resolve<DriveWindowExportReader>();
            reader.SoftwareInfoProvider = container.Resolve<ISoftwareInfoProvider>();
            reader.Load(file);

            Assert.Empty(reader.ReadGroupParameters("Other"));
        }

        /// <summary>
        /// Each entry is visible and carries its access flag, its name text in File, its type and
        /// its default value, followed by any extra elements.
        /// </summary>
        private static XElement Entry(string name, string type, string access, string value, params object[] more) =>
            new XElement("Entry", new XAttribute("Visibility", "true"), new XAttribute("Access", access),
                new XElement("File", name), new XElement("Type", type), new XElement("DefaultValue", value), more);

        [Fact]
        public void AParameterTableOfTwoParametersReadsBoth()
        {
            // A .ddf file is plain XML: two param_groups whose valueText, P.46 and P.7, name the
            // group, each holding one parameter. The drive_info, enum_lists, units and
            // parameter_families sections are present but empty.
            var file = Path.Combine(folder, "drive.ddf");
            new XElement("ddf", new XElement("drive_info"),
                new XElement("param_groups",
                    new XElement("param_group", new XElement("valueText", "P.46"), new XElement("parameters", TableParameter("1", "Speed", "int32", "rw"))),
                    new XElement("param_group", new XElement("valueText", "P.7"), new XElement("parameters", TableParameter("5", "Version", "string", "read_only", Version())))),
                new XElement("enum_lists"), new XElement("units"), new XElement("parameter_families")).Save(file);
            // The language service serves the reader's lookups without a language, not its Load.
            var reader = container.Resolve<GarrotroParameterTableDefinitionReader>(TypedParameter.From<IDriveLanguageService>(null));
            reader.SoftwareInfoProvider = container.Resolve<ISoftwareInfoProvider>();

            reader.Load(file);

            Assert.Equal(new[] { "DCSDEMO.46.1", "DCSDEMO.7.5" }, reader.ListParameters().Select(p => p.Address.UnifiedForm).OrderBy(a => a));
            // This reader's GetParameter also takes a language.
            Assert.Equal(typeof(int), reader.GetParameter("DCSDEMO.46.1", DriveLanguageEnum.English).DataType);
        }

        [Fact]
        public void TheDemoServersDrivesGetTheDemoBoard()
        {
            // Core's demo server over its shipped drive files (beside Core.dll), as its demo mode makes it.
            foreach (var file in Directory.GetFiles(Path.Combine(Bin, "Resources", "TestData"), "*.xml"))
            {
                // The demo drive files are copied so that the server reads them from the test
                // folder, which Dispose removes.
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            // The static Logger.Instance is set before the server is built, and the same logger is
            // passed to it. Being static, it stays set for later tests in the process.
            Core.Lib.BaseClass.Logger.Instance = new Core.Utils.CustomLoggerLog4Net();
            var server = new FakeOpcServerFromFile(new Unity.UnityContainer(), Core.Lib.BaseClass.Logger.Instance, folder);
            // ShutDown runs before the drives are read. The checks below still expect two drives
            // from GetDrives.
            server.ShutDown();

            // Each board is made from the same BoardFactory registration, given the drive and the
            // server it came from.
            var boards = server.GetDrives().Select(d => container.Resolve<BoardFactory>().CreateBoard(d, server)).ToList();

            Assert.All(boards, b => Assert.IsType<UnicosBoard>(b));
            // The format is type, channel/node, then software version. Both demo drives are on
            // channel 0, as nodes 1 and 2, with version "DCS8 v1.0". Sorting fixes the order.
            Assert.Equal(new[] { "DCSDEMO 0/1 DCS8 v1.0", "DCSDEMO 0/2 DCS8 v1.0" },
                boards.Select(b => $"{b.Channel.BoardType} {b.Channel.ChannelNumber}/{b.Channel.NodeNumber} {b.Channel.SoftwareVersion}").OrderBy(b => b));
        }

        /// <summary>
        /// Each table parameter has an int range of 0 to 100, its data type and access, and its
        /// long text under the lc1033 locale id, followed by any extra elements.
        /// </summary>
        private static XElement TableParameter(string index, string text, string type, string access, params object[] more) =>
            new XElement("parameter", new XElement("valueText", index), new XElement("value_type", "int_value"),
                new XElement("int_value", new XElement("min", "0"), new XElement("max", "100")),
                new XElement("data_type", type), new XElement("access", access),
                new XElement("long_text", new XElement("text_loc", new XAttribute("id", "lc1033"), text)), more);
    }
}
