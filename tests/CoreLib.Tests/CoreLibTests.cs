using System;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.Converters;
using Core.Lib.Files;
using Core.Lib.Files.Zip;
using Core.Lib.IniParsing;
using Xunit;

namespace CoreLib.Tests
{
    public sealed class CoreLibTests : IDisposable
    {
        private readonly IFileSystem fileSystem = new FileSystem();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "corelib-tests-" + Guid.NewGuid().ToString("N"));

        public CoreLibTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void IniFileValueIsUpdatedSavedAndReadBack()
        {
            var path = Path.Combine(dir, "drive.ini");
            File.WriteAllText(path, "[Connection]\nPort=COM1\n");
            var ini = new IniFileHandler(fileSystem, null);

            Assert.True(ini.Load(path));
            Assert.Equal("COM1", ini.Get("Connection", "Port"));
            Assert.True(ini.Update("Connection", "Port", "COM3"));
            Assert.True(ini.Save());

            var reread = new IniFileHandler(fileSystem, null);
            Assert.True(reread.Load(path));
            Assert.Equal("COM3", reread.Get("Connection", "Port"));
            Assert.Contains("Port=COM3", File.ReadAllText(path));
        }

        [Fact]
        public void IniKeysGoOnlyIntoSectionsThatExist()
        {
            var path = Path.Combine(dir, "a.ini");
            File.WriteAllText(path, "[A]\nx=1\n");
            var ini = new IniFileHandler(fileSystem, null);
            ini.Load(path);

            Assert.False(ini.Add("B", "y", "2"));
            Assert.False(ini.Update("A", "y", "2", createIfNotExistingYet: false));
            Assert.True(ini.Update("A", "y", "2"));
            Assert.Null(ini.Get("B", "y"));
            Assert.Equal("2", ini.Get("A", "y"));
        }

        [Fact]
        public void ZipPackageIsWrittenAndExtracted()
        {
            var source = Path.Combine(dir, "src");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "params.txt"), "p1=5");
            var zip = Path.Combine(dir, "out", "package.zip");

            Assert.True(new ZipWriter(null, fileSystem).CreateZipFile(zip, source));
            var target = Path.Combine(dir, "extracted");
            Assert.True(new ZipReader(null, fileSystem, new ZipSlipChecker(fileSystem)).Extract(zip, target));

            var extracted = Directory.GetFiles(target, "params.txt", SearchOption.AllDirectories);
            Assert.Single(extracted);
            Assert.Equal("p1=5", File.ReadAllText(extracted[0]));
        }

        [Theory]
        [InlineData("../evil.txt", true)]
        [InlineData("sub/ok.txt", false)]
        [InlineData("", null)]
        public void ZipEntriesLeavingTheTargetFolderAreZipSlip(string entry, bool? expected)
        {
            Assert.Equal(expected, new ZipSlipChecker(fileSystem).IsZipSlip(entry, dir));
        }

        [Fact]
        public void NextFreeFileNameCountsUpFromTheStartIndex()
        {
            var generator = new FileNameGenerator(fileSystem);
            Assert.Equal(Path.Combine(dir, "log.zip"), generator.GetNextAvailableFileName(dir, "log", "zip", 1));

            File.WriteAllText(Path.Combine(dir, "log.zip"), "");
            File.WriteAllText(Path.Combine(dir, "log-1.zip"), "");
            Assert.Equal(Path.Combine(dir, "log-2.zip"), generator.GetNextAvailableFileName(dir, "log", "zip", 1));
            Assert.Equal(string.Empty, generator.GetNextAvailableFileName(Path.Combine(dir, "missing"), "log", "zip", 1));
        }

        [Theory]
        [InlineData(0x1ffu, "0x01ff")]
        [InlineData(0x12345u, "0x0001 2345")]
        public void HexDisplayIsPaddedAndGroupedByFourDigits(uint value, string expected)
        {
            Assert.Equal(expected, ParameterValueDisplayConverter.FormatHexNumber(value));
        }
    }
}
