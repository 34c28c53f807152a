/*
 * Tests that write package and project files into a temporary directory and read them back through
 * the wizard engine. They cover schema-checked steps definitions and their version attribute, and
 * selection lists parsed into a container. They also round-trip a project file, reject a project
 * in a newer format, store detected board addresses in a package configuration and compare version
 * strings. xUnit creates one instance per test, so each test gets its own directory. The
 * constructor creates it and Dispose deletes it with everything written into it.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml.Schema;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.SelectionLists;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Xunit;

namespace WizardServices.Tests
{
    /// <summary>
    /// The files of a configuration package and of a project, as the wizard engine reads and writes them.
    /// </summary>
    public class WizardFilesTests : IDisposable
    {
        /// <summary>
        /// Both steps documents are written in this default namespace, so their elements are in the
        /// namespace the loader validates against.
        /// </summary>
        private const string StepsNs = "http://tempuri.org/StepsDefinition.xsd";
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) makes each instance's folder name
        /// unique, so tests running side by side never share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wiza-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One logger is shared by the selection-list container, the project serializer and the
        /// package configuration.
        /// </summary>
        private readonly IDSLoggerManager logger = new DSLoggerManager(null, "WizardServices.Tests", new FileSystem());

        public WizardFilesTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Returns the full path so a test can hand it straight to a loader or serializer.
        /// </summary>
        private string Write(string name, string content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void StepsDefinitionFileIsCheckedAgainstTheSchemaAndLoaded()
        {
            // The document holds one Component with a Type and a Name and one Step, plus an empty
            // Translations element. Its version attribute "1.2" is read back by XmlVersioning
            // below.
            string file = Write("steps.xml",
                $"<StepsDefinition version=\"1.2\" xmlns=\"{StepsNs}\"><Steps>" +
                "<Component Type=\"GenericWizardStep\" Name=\"Start\"><Step Type=\"TextBox\" /></Component>" +
                "</Steps><Translations /></StepsDefinition>");

            var doc = new LoadXmlStrategy(new SchemaUtils()).LoadXml(file);

            // XmlNode's string indexer finds a child element by name. The elements have no prefix,
            // so "Steps" and "Component" match.
            Assert.Equal("GenericWizardStep", doc.DocumentElement["Steps"]["Component"].GetAttribute("Type"));
            Assert.Equal("1.2", new XmlVersioning().GetVersion(file));
        }

        [Fact]
        public void StepWithoutTypeBreaksTheSchema()
        {
            // The Component has no Type attribute, and the test expects schema validation to fail
            // with an exception rather than load the document.
            string file = Write("bad.xml", $"<StepsDefinition xmlns=\"{StepsNs}\"><Steps><Component /></Steps></StepsDefinition>");

            Assert.Throws<XmlSchemaValidationException>(() => new LoadXmlStrategy(new SchemaUtils()).LoadXml(file));
        }

        [Fact]
        public void SelectionListFileIsReadIntoTheContainer()
        {
            // The first item has an id and a restriction that allows item TTL of list Encoder. The
            // second item has only a name, so the test expects it to be dropped and a single item
            // to remain.
            string file = Write("lists.xml",
                "<selectionList><id>Motor</id><name>Motor type</name><items>" +
                "<item><id>AM</id><name>Asynchronous</name><restrictions><restriction><listId>Encoder</listId>" +
                "<items><item><id>TTL</id></item></items></restriction></restrictions></item>" +
                "<item><name>no id: skipped</name></item></items></selectionList>");
            var container = new SelectionListContainer(new SelectionListFactory(), logger);

            // Set takes the XML text itself, not a file path.
            container.Set(File.ReadAllText(file));

            // The container is indexed by the list's id element, "Motor" here.
            SelectionList list = container["Motor"];
            Assert.Equal("Motor type", list.Name);
            SelectionListItem item = Assert.Single(list.Items);
            Assert.Equal("Encoder", item.Restrictions.Single().ListId);
            Assert.Equal("TTL", item.Restrictions.Single().Items.Single().Id);
        }

        [Theory]
        [InlineData("<selectionList><name>no id</name></selectionList>")]
        [InlineData("not xml <")]
        public void SelectionListWithoutIdOrBrokenIsNotStored(string xml)
        {
            var container = new SelectionListContainer(new SelectionListFactory(), logger);

            // Assert.Same checks that the shared Empty instance is returned rather than an equal
            // copy, and the next line checks that nothing was added.
            Assert.Same(SelectionList.Empty, container.Set(xml));
            Assert.Empty(container);
        }

        [Fact]
        public void ProjectIsSavedAndOpenedAgain()
        {
            var serializer = new ProjectSerializer(new FileSystem(), logger);
            var project = new Project
            {
                FormatVersion = "2",
                Packages = new[]
                {
                    new PackageInfo
                    {
                        // The project-level PackageVersion is set nowhere else, yet the test
                        // expects "B" after reopening, the value on this primary package.
                        PackageVersion = "B", StepsDefinitionVersion = "1.2", IsPrimary = true, Identyfier = "B-0",
                        Configuration = new[] { new ConfigurationItemInfo { Name = "projName", Value = "Line 4", Downloaded = true } }
                    }
                }
            };
            string file = Path.Combine(dir, "line4.dsp");

            // Saves to a .dsp file in the temporary directory and reads it back from disk.
            serializer.Serialize(project, file);
            Project opened = serializer.Deserialize(file);

            Assert.Equal("B", opened.PackageVersion);
            Assert.Equal("Line 4", opened.GetConfigurationItems("projName").Single().Value);
            // The Downloaded flag must survive the round trip as well as the value.
            Assert.True(opened.Packages[0].GetConfigurationItem("projName").Downloaded);
        }

        /// <summary>A package's configuration as the project keeps it (its items only).</summary>
        private sealed class PackageConfiguration : ConfigurationBase
        {
            public PackageConfiguration(IDSLoggerManager logger) : base(new ConfigurationItemFactory(), logger) { }
            /// <summary>
            /// These overrides do nothing, so only the item storage inherited from the base class
            /// is exercised.
            /// </summary>
            public override void UpdateConfiguration(params string[] optionNames) { }
            public override void UpdateStepConfiguration() { }
            protected override void InitializeOwner(ConfigurationItem item) { }
        }

        [Fact]
        public void DetectedBoardsAreReadBackAndAPackagesPositionComesFromItsIdentifier()
        {
            var configuration = new PackageConfiguration(logger);

            // The second store reads back the detected-boards item that the first one wrote.
            configuration.StoreConfigurationOpcAddress("ZCU", 64, 2);
            configuration.StoreConfigurationOpcAddress("BCU", 64, 3);

            // The two boards are sorted before comparing, because the mapping's order is not what
            // is being tested.
            var addresses = ConfigurationHelper.GetMapping(configuration).Addresses;
            Assert.Equal(new[] { "BCU=64/3", "ZCU=64/2" }, addresses.Select(a => a.Key + "=" + a.Value).OrderBy(a => a));
            // The third package of one version (count 2) is at position 2.
            Assert.Equal(2, ConfigurationHelper.GetPositionFromIdentyfier(ConfigurationHelper.BuildIdentyfier("1.0", 2)));
        }

        [Fact]
        public void ProjectOfANewerFormatOpensAsUnsupported()
        {
            // The version "9" is newer than the format this serializer handles.
            string file = Write("future.dsp", "<ProjectFile version=\"9\" />");

            var opened = new ProjectSerializer(new FileSystem(), logger).Deserialize(file);

            // The test expects an UnsupportedProject that keeps the path, not an exception.
            Assert.Equal(file, Assert.IsType<UnsupportedProject>(opened).FileName);
        }

        [Theory]
        [InlineData("1.2.3.4", "1.2.3.5", -1)]
        [InlineData("2.0", "1.9.9.9", 1)]
        [InlineData("4.5.*", "4.5.7.1", 0)]
        public void NumberedVersionsCompareByPartWithWildcards(string a, string b, int expected)
        {
            // The name is fully qualified because `using System` also brings System.Version into
            // scope.
            Assert.Equal(expected, DRAVEVIO.DriveStartup.Versioning.Version.FromString(a).CompareTo(DRAVEVIO.DriveStartup.Versioning.Version.FromString(b)));
        }

        [Theory]
        [InlineData("A200", "A100", 1)]
        [InlineData("rel 1", "rel 2", -1)]
        public void DriveSoftwareAndTextVersionsCompareInTheirOrder(string a, string b, int expected)
        {
            // Only the sign is compared, since these comparisons may return any magnitude.
            Assert.Equal(expected, Math.Sign(DRAVEVIO.DriveStartup.Versioning.Version.FromString(a).CompareTo(DRAVEVIO.DriveStartup.Versioning.Version.FromString(b))));
        }
    }
}
