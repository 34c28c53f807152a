/*
 * Writes a package definition to a temporary file, loads it through ContentPackageEntity, and
 * checks the version, the list of content files and the navigation tree built from it. A static
 * constructor installs a logger before the first load, because the loader logs through
 * Logger.Instance. A broken definition must leave the package with no navigation and no content
 * files. A navigation entry naming a file that is not under ContentFiles ends the tree there.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Dravevio.DriveUser.GraphHost.Core.Entities;
using Xunit;

namespace Dravevio.DriveUser.GraphHost.Core.Tests
{
    public class ContentPackageTests
    {
        // The package loader logs through the shell's logger, which the shell sets at start-up.
        class NoLog : RealProxy
        {
            /// <summary>
            /// A RealProxy over ICustomLogger, so the logger interface can be stood in for without
            /// a class that implements it.
            /// </summary>
            public NoLog() : base(typeof(ICustomLogger)) { }
            /// <summary>
            /// Every call on the proxy returns null, so logging does nothing.
            /// </summary>
            public override IMessage Invoke(IMessage m) => new ReturnMessage(null, null, 0, null, (IMethodCallMessage)m);
        }

        static ContentPackageTests() => Logger.Instance = (ICustomLogger)new NoLog().GetTransparentProxy();

        const string Version = "<VersionInfo><DriveName>ACS880</DriveName><PackagerVersion>2.1</PackagerVersion></VersionInfo>";
        const string Files = "<ContentFiles><File Name='main.xaml'/><File Name='speed.xaml'/></ContentFiles>";

        static ContentPackageEntity Load(string xml)
        {
            // The entity is built while the file exists, and finally removes the file whether or
            // not the constructor throws.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, xml);
            try { return new ContentPackageEntity(file); }
            finally { File.Delete(file); }
        }

        [Fact]
        public void DefinitionFileGivesVersionFilesAndNavigationTree()
        {
            var package = Load("<Package>" + Version + Files + "<ContentNavigation>" +
                "<File Name='main.xaml' Guid='00000000-0000-0000-0000-000000000001' Desc='Overview'>" +
                "<File Name='speed.xaml' Guid='00000000-0000-0000-0000-000000000002' Desc='Speed'/></File>" +
                "</ContentNavigation></Package>");

            Assert.Equal("ACS880", package.Version.DriveName);
            // The definition's PackagerVersion element is read into the version's PackageVersion
            // property.
            Assert.Equal("2.1", package.Version.PackageVersion);
            Assert.Equal(new[] { "main.xaml", "speed.xaml" }, package.ContentFiles.Select(f => f.Name));
            var root = package.NavigationStructure;
            Assert.Equal("Overview", root.ItemDescription);
            Assert.Same(package.ContentFiles[0], root.ContentFile);
            var child = Assert.Single(root.Items);
            Assert.Equal(new Guid("00000000-0000-0000-0000-000000000002"), child.ItemId);
            Assert.Same(root, child.Parent);
            Assert.Same(package.ContentFiles[1], child.ContentFile);
        }

        [Theory]
        [InlineData("<Package>")]                                       // not XML
        [InlineData("<Package>" + Version + "</Package>")]             // no content files
        [InlineData("<Package>" + Version + Files + "</Package>")]     // no navigation
        public void BrokenDefinitionLeavesThePackageEmpty(string xml)
        {
            var package = Load(xml);
            Assert.Null(package.NavigationStructure);
            Assert.Empty(package.ContentFiles);
        }

        [Fact]
        public void NavigationStopsAtAFileThatIsNotInThePackage()
        {
            var package = Load("<Package>" + Version + Files + "<ContentNavigation>" +
                "<File Name='main.xaml' Guid='00000000-0000-0000-0000-000000000001'>" +
                "<File Name='missing.xaml' Guid='00000000-0000-0000-0000-000000000002'/>" +
                "<File Name='speed.xaml' Guid='00000000-0000-0000-0000-000000000003'/></File>" +
                "</ContentNavigation></Package>");
            // missing.xaml is not listed under ContentFiles, so the root gets no items at all, and
            // speed.xaml after it is left out too.
            Assert.Empty(package.NavigationStructure.Items);
        }
    }
}
