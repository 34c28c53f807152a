/*
 * Builds firmware packages on disk and reads them back through FsoPackageReader and
 * FsoFirmwareVersionProvider, then checks module-type deduction and the update-compatibility
 * rules. Each test instance gets its own temporary folder, made in the constructor and deleted
 * with everything in it by Dispose. Package writes a zip in that folder, encrypting each entry on
 * its own with the shared StreamProtection under a key. The reader decrypts with the key its
 * Settings returns, so a package written under any other key cannot be read. Entries and
 * VersionFile give the smallest readable content, which the failure cases then break one part at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Core.Interfaces;
using Core.Lib.Events;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Streams;
using Core.Lib.UsageAnalytics;
using FirmwareManager.FSO;
using Microsoft.Practices.Prism.PubSubEvents;
using Xunit;

namespace FirmwareManager.Tests
{
    // A safety module firmware package as the firmware manager opens it: a zip whose entries are each encrypted
    // with the content key, holding the flash script and the version file.
    public class FsoPackageTests : IDisposable
    {
        /// <summary>
        /// Settings returns this for "FsoContentKey", and Package encrypts with it unless a test
        /// passes another key.
        /// </summary>
        private const string ContentKey = "content-key";
        /// <summary>
        /// Each placeholder names a file in the package; the "flash script incomplete" case keeps
        /// only the first load line and the package then fails to read.
        /// </summary>
        private const string FlashScript = "load %(FILENAME1) CPU1FIRM.bin\nload %(FILENAME2) CPU2FIRM.bin\n" +
            "load %(FILENAME3) FPGAFIRM.bin\nalive %(KEEPALIVE_FILENAME) KeepAlive.bin\njump %(JUMPADD) 8000008\n";

        /// <summary>
        /// Passing true to CreateInstance lets a non-public constructor be used; the one instance
        /// both encrypts in Package and decrypts in the reader, so both sides use the same
        /// algorithm.
        /// </summary>
        private static readonly IStreamProtection protection = (IStreamProtection)Activator.CreateInstance(
            typeof(IStreamProtection).Assembly.GetType("Core.Lib.Streams.StreamProtection"), true);

        /// <summary>
        /// A fresh GUID per test instance keeps packages of different tests apart and lets Dispose
        /// delete the whole folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fwm-tests-" + Guid.NewGuid().ToString("N"));
        private readonly FsoPackageReader reader;
        private readonly FsoFirmwareVersionProvider provider;

        public FsoPackageTests()
        {
            Directory.CreateDirectory(folder);
            var logger = new Log();
            var fileSystem = new FileSystem();
            // The reader gets the in-memory Zip, the settings holding the content key and the
            // shared protection; the provider reads packages through this same reader.
            reader = new FsoPackageReader(new Zip(), fileSystem, new FlashScriptMapper(logger),
                new Settings(), protection, new StreamConverter(), logger);
            provider = new FsoFirmwareVersionProvider(logger, new Texts(), fileSystem, null,
                new FsoVersionInformationFileParser(logger, fileSystem), reader, new FsoFirmwareUploaderConstraints());
        }

        public void Dispose()
        {
            reader.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void VersionOfThePackageIsReadFromItsVersionFile()
        {
            // Worked case: software version 0x02150300 comes back as read, FPGA version 0x1A2B is
            // shown as the string "0x1A2B", and MRP code 3AXD50000013190 deduces Fso21.
            var path = Package(Entries(VersionFile("3AXD50000013190", swVers: 0x02150300, fpgaVers: 0x1A2B)));

            var result = provider.FetchVersionInfoData(path);

            Assert.True(result.Success);
            Assert.Equal(0x02150300u, result.VersInfoData.SwVers);
            Assert.Equal("0x1A2B", result.VersInfoData.FpgaVersString);
            Assert.Equal(FsoModuleType.Fso21, new FsoModuleTypeDeducer().Deduce(result.VersInfoData));
        }

        [Theory]
        [InlineData("no package")]
        [InlineData("flash script incomplete")]
        [InlineData("no version file")]
        [InlineData("version file too short")]
        [InlineData("entries under another key")]
        public void PackagesThatCannotBeReadGiveAFailedResult(string fault)
        {
            // Each case starts from a readable package and breaks exactly one thing.
            var entries = Entries(VersionFile("3AXD50000012090", 1, 1));
            string path;
            switch (fault)
            {
                case "no package": path = Path.Combine(folder, "missing.zip"); break;
                case "flash script incomplete": entries["flash.cmd"] = Encoding.ASCII.GetBytes("load %(FILENAME1) CPU1FIRM.bin"); path = Package(entries); break;
                case "no version file": entries.Remove(FsoFileNames.FSOVERS); path = Package(entries); break;
                // 37 bytes is one short of the 38 that VersionFile writes.
                case "version file too short": entries[FsoFileNames.FSOVERS] = new byte[37]; path = Package(entries); break;
                // The entries are fine but encrypted under "another key", while the reader
                // decrypts with ContentKey.
                default: path = Package(entries, "another key"); break;
            }

            var result = provider.FetchVersionInfoData(path);

            // A failed result carries no version data, not partial data.
            Assert.False(result.Success);
            Assert.Null(result.VersInfoData);
        }

        [Fact]
        public void FilesAreFoundUnderTheNamesTheFlashScriptGivesThem()
        {
            var entries = Entries(VersionFile("3AXD50000012090", 1, 1));
            // The flash script names CPU1FIRM.bin for FILENAME1; the reader gives that content
            // under "flashdata.bin", and a name with no file behind it gives Stream.Null.
            entries["CPU1FIRM.bin"] = new byte[] { 1, 2, 3 };
            reader.Initialize(Package(entries));

            Assert.True(reader.IsInitialized);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)reader.GetContent("flashdata.bin")).ToArray());
            Assert.Same(Stream.Null, reader.GetContent("flashdata4.bin"));
        }

        [Theory]
        [InlineData("3AXD50000012090XYZ", FsoModuleType.Fso12)]
        [InlineData("3AXD50000013190", FsoModuleType.Fso21)]
        [InlineData("3AXD50000099990", FsoModuleType.UnknownOrNotSupported)]
        [InlineData("3AXD5000001209", FsoModuleType.UnknownOrNotSupported)]
        public void ModuleTypeFollowsTheMrpCodeOfTheVersionFile(string mrp, FsoModuleType expected)
        {
            var data = new FsoVersionInformationFileParser(new Log(), new FileSystem()).ParseFile(VersionFile(mrp, 1, 1));
            // VersionFile pads the 22-byte MRP field with zero bytes; cutting back to the code's
            // length makes the deducer see only the characters written. The cases show that a
            // longer code starting with 3AXD50000012090 still gives Fso12, while one missing its
            // last digit is unknown.
            data.MrpData = data.MrpData.Take(mrp.Length).ToArray();

            Assert.Equal(expected, new FsoModuleTypeDeducer().Deduce(data));
        }

        [Theory]
        [InlineData(2u, 21u, FsoModuleType.Fso21, true)]
        [InlineData(3u, 0u, FsoModuleType.Fso21, true)]
        [InlineData(2u, 20u, FsoModuleType.Fso21, false)]
        [InlineData(1u, 80u, FsoModuleType.Fso12, true)]
        [InlineData(1u, 79u, FsoModuleType.Fso12, false)]
        [InlineData(9u, 9u, FsoModuleType.UnknownOrNotSupported, null)]
        public void UpdateIsAllowedFromTheLowestDriveFirmwareOfTheModuleType(uint major, uint minor, FsoModuleType type, bool? allowed)
        {
            // The cases set the lowest drive firmware per type: Fso21 from 2.21 (3.0 allowed, 2.20
            // not), Fso12 from 1.80 (1.79 not), and an unknown type gives null instead of true or
            // false.
            var compatibility = new FsoUpdateCompatibilityProvider(new Log(), new FsoLowestSupportedDriveFirmwareVersions());

            Assert.Equal(allowed, compatibility.IsUpdateAllowed(major, minor, type));
        }

        private static Dictionary<string, byte[]> Entries(byte[] versionFile) => new Dictionary<string, byte[]>
        {
            ["flash.cmd"] = Encoding.ASCII.GetBytes(FlashScript),
            [FsoFileNames.FSOVERS] = versionFile,
        };

        // FSO_VERS.dat: Lansara (4 bytes), MRP code (22), software id (4), software version (4), FPGA version (2),
        // FPGA type (2).
        private static byte[] VersionFile(string mrp, uint swVers, ushort fpgaVers)
        {
            // 4 + 22 + 4 + 4 + 2 + 2 = 38 bytes: MRP at offset 4, software id at 26 left zero,
            // software version at 30, FPGA version at 34 and FPGA type at 36 left zero.
            var data = new byte[38];
            // Codes longer than 22 characters are cut off; shorter ones leave zero bytes after
            // them.
            Encoding.ASCII.GetBytes(mrp, 0, Math.Min(mrp.Length, 22), data, 4);
            // BitConverter writes in the machine's byte order, little-endian on x86, which the
            // parser reads back the same way.
            BitConverter.GetBytes(swVers).CopyTo(data, 30);
            BitConverter.GetBytes(fpgaVers).CopyTo(data, 34);
            return data;
        }

        private string Package(Dictionary<string, byte[]> entries, string key = ContentKey)
        {
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".fso");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var entry in entries)
                {
                    using (var target = zip.CreateEntry(entry.Key).Open())
                    {
                        // Every entry, the plain-text flash script included, is encrypted on its
                        // own before being copied into the zip.
                        protection.Encrypt(new MemoryStream(entry.Value), key).CopyTo(target);
                    }
                }
            }

            return path;
        }

        private class Settings : IConfigurationSettingsProvider
        {
            /// <summary>
            /// Any other setting name gives null.
            /// </summary>
            public string this[string propertyName] => propertyName == "FsoContentKey" ? ContentKey : null;
        }

        // Core.Lib's Compressor shows WPF message boxes, which cannot load here; this one reads the zip the same way.
        private class Zip : ICompressor
        {
            /// <summary>
            /// Reads every entry fully into memory and rewinds it to position 0, so the reader
            /// starts at the first byte.
            /// </summary>
            public List<ZipStream> Decompress(string sourceFile, bool showDialogs)
            {
                using (var zip = ZipFile.OpenRead(sourceFile))
                {
                    // ToList runs the Select while the archive is still open; a lazy query would
                    // open entries after the using block has disposed the archive.
                    return zip.Entries.Select(e =>
                    {
                        var stream = new MemoryStream();
                        using (var entry = e.Open()) entry.CopyTo(stream);
                        stream.Position = 0;
                        return new ZipStream { FileName = e.FullName, Stream = stream };
                    }).ToList();
                }
            }

            public List<ZipStream> Decompress(string sourceFile) => Decompress(sourceFile, false);
            /// <summary>
            /// The package tests only read zips from files, so these overloads only throw.
            /// </summary>
            public List<ZipStream> Decompress(MemoryStream sourceStream, bool showDialogs) => throw new NotSupportedException();
            public bool Compress(string filePath, List<ZipStream> inputFiles) => throw new NotSupportedException();
            public bool Update(string filePath, List<ZipStream> inputFiles) => throw new NotSupportedException();
        }

        /// <summary>
        /// Takes every log call and discards it.
        /// </summary>
        private class Log : ICustomLogger
        {
            public IUsageAnalyticsCollector UsageCollector { get; set; }
            public bool IsDebugEnabled => false;
            public string LogFilePath => string.Empty;
            public void Debug(string message) { }
            public void Debug(Type type, string message) { }
            public void Debug(string moduleName, Type type, string message) { }
            public void Error(string message) { }
            public void Error(Type type, string message) { }
            public void Error(string moduleName, Type type, string message) { }
            public void Info(string message) { }
            public void Info(Type type, string message) { }
            public void Info(string moduleName, Type type, string message) { }
            public void Warn(string message) { }
            public void Warn(Type type, string message) { }
            public void Warn(string moduleName, Type type, string message) { }
        }

        private class Texts : ILocalizationProvider
        {
            public event EventHandler<FlowDirectionEventArgs> FlowDirectionChanging { add { } remove { } }
            public event EventHandler<LanguageChangedEventArgs> LanguageChanging { add { } remove { } }
            public List<string> ClientApplicationLanguages { get; set; }
            public string Language => "en";
            public void ChangeSource(string language) { }
            /// <summary>
            /// Gives back the key itself as the translated text.
            /// </summary>
            public string GetTranslation(string xpath) => xpath;
            public string GetTranslation(object userControl, string entry) => entry;
            public Dictionary<string, string> GetTranslationItems(string xpath) => new Dictionary<string, string>();
            public void Initialize(IEventAggregator e, object userControl) { }
            public void Dispose() { }
        }
    }
}
