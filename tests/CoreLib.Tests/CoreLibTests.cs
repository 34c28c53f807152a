/*
 * Exercises CoreLib's file, parsing, conversion and view-model helpers, most of them against the
 * real file system inside a temporary folder. xUnit makes a new instance for each test, so the
 * constructor creates a fresh folder and Dispose deletes it with everything the test wrote. Fakes
 * from Tests.Shared answer by member name and stand in for loggers, data items, drives and the
 * drive service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.BaseClass;
using Core.Lib.Converters;
using Core.Lib.DynamicViewModels;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Files;
using Core.Lib.Files.Zip;
using Core.Lib.IniParsing;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.ViewModel;
using Tests.Shared;
using Xunit;

namespace CoreLib.Tests
{
    public sealed class CoreLibTests : IDisposable
    {
        private readonly IFileSystem fileSystem = new FileSystem();
        /// <summary>
        /// Unique for each test instance, so tests running side by side do not see each other's
        /// files.
        /// </summary>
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
            // Update returns true on an existing key, and Save writes back to the path given to
            // Load, as the re-read shows.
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

            // Adding into a missing section fails, and Get on that section gives null instead of
            // throwing.
            Assert.False(ini.Add("B", "y", "2"));
            // With creation turned off, a missing key in an existing section is not added; the
            // default call adds it.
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
            // The "out" folder does not exist yet; the later extraction and read show that the
            // package was still written there.
            var zip = Path.Combine(dir, "out", "package.zip");

            Assert.True(new ZipWriter(null, fileSystem).CreateZipFile(zip, source));
            var target = Path.Combine(dir, "extracted");
            Assert.True(new ZipReader(null, fileSystem, new ZipSlipChecker(fileSystem)).Extract(zip, target));

            // Searched in all subfolders, so the test does not depend on whether the entry keeps a
            // folder path inside the archive.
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
            // An entry that climbs out with "../" is zip slip, an entry inside a subfolder is not,
            // and an empty entry gives null rather than an answer.
            Assert.Equal(expected, new ZipSlipChecker(fileSystem).IsZipSlip(entry, dir));
        }

        [Fact]
        public void NextFreeFileNameCountsUpFromTheStartIndex()
        {
            var generator = new FileNameGenerator(fileSystem);
            // With no file present, the bare name comes back without a number.
            Assert.Equal(Path.Combine(dir, "log.zip"), generator.GetNextAvailableFileName(dir, "log", "zip", 1));

            File.WriteAllText(Path.Combine(dir, "log.zip"), "");
            File.WriteAllText(Path.Combine(dir, "log-1.zip"), "");
            // log.zip and log-1.zip are taken, so counting from 1 gives log-2.zip; a folder that
            // does not exist gives an empty string.
            Assert.Equal(Path.Combine(dir, "log-2.zip"), generator.GetNextAvailableFileName(dir, "log", "zip", 1));
            Assert.Equal(string.Empty, generator.GetNextAvailableFileName(Path.Combine(dir, "missing"), "log", "zip", 1));
        }

        [Fact]
        public void SavedStreamIsWrittenWholeFromItsStart()
        {
            var path = Path.Combine(dir, "saved.bin");
            var stream = new MemoryStream();
            stream.Write(new byte[] { 1, 2, 3, 4 }, 0, 4);

            // Left at its end, as after writing into it.
            new FileStreamProvider(null).Save(stream, path);

            // All four bytes reach the file although the stream's position was 4 when Save was
            // called.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(path));
        }

        [Fact]
        public void NumbersInTextAreReadWithCommaDecimalsAndHexPrefixes()
        {
            // A comma is taken as the decimal separator, and "0x" marks hex for both the 16-bit
            // and the 32-bit parse.
            Assert.Equal(3.5, "3,5".ConvertToDouble());
            Assert.Equal((ushort)0x1F, StringUtils.ParseUnsignedInteger16("0x1F"));
            Assert.Equal(0x1Fu, StringUtils.ParseUnsignedInteger32("0x1F"));
        }

        [Fact]
        public void ChannelIsTheWholePortNumberOfTheAddress()
        {
            // From "12_1_2#s21" the channel is 12, the number before the first underscore.
            Assert.Equal(12, new DriveProperties { Address = "12_1_2#s21" }.Channel);
        }

        [Fact]
        public void UnreadableParameterValueIsRefusedRatherThanReadAsZero()
        {
            var before = Logger.Instance;
            // Logger.Instance is static and shared, so it is swapped for a silent fake and
            // restored in finally even when the assertion fails.
            Logger.Instance = Fake<ICustomLogger>.Of((name, args) => null);
            try
            {
                Assert.ThrowsAny<FormatException>(() => new TestParameterViewModel().ConvertToValue("12a", null));
            }
            finally
            {
                Logger.Instance = before;
            }
        }

        [Fact]
        public void LimitReportedAfterTheSnapshotCountsAsAChange()
        {
            // The snapshot is taken from an item whose limits are null; the second item reports
            // the same value plus limits, and that must count as different.
            var item = Fake<IDataItem>.Of((name, args) => name == "get_Value" ? (object)1 : null);
            var snapshot = new PolledItemPropertyValues(item);
            var withLimits = Fake<IDataItem>.Of((name, args) => name == "get_Value" || name == "get_ValueMin" || name == "get_ValueMax" ? (object)1 : null);

            Assert.False(snapshot.AreValuesSame(withLimits));
        }

        [Fact]
        public void DynamicFieldsTakeTheirValuesBesideTheDeclaredProperties()
        {
            var viewModel = new DynamicViewModel();

            Assert.True(viewModel.AddProperty<object>("Choice"));
            viewModel.SetPropertyValue<object>("Choice", "A");
            Assert.Equal("A", viewModel.GetPropertyValue<object>("Choice"));

            // IsValid is a declared property, so it counts as existing and cannot be added again
            // as a dynamic one.
            Assert.True(viewModel.IsPropertyExists(nameof(DynamicViewModel.IsValid)));
            Assert.False(viewModel.AddProperty<bool>(nameof(DynamicViewModel.IsValid)));
        }

        [Fact]
        public void SubscribersFollowTheContainerToTheNextDrive()
        {
            var added = new List<(int Node, object Handler)>();
            // Each fake drive records its node together with every handler added to
            // ConnectionChanged.
            IUiDrive DriveAt(int node) => Fake<IUiDrive>.Of((name, args) =>
            {
                if (name == "add_ConnectionChanged")
                {
                    added.Add((node, args[0]));
                }

                return null;
            });
            var drives = new Dictionary<int, IUiDrive> { [1] = DriveAt(1), [2] = DriveAt(2) };
            var service = Fake<IDriveService>.Of((name, args) => name == "GetDrive" ? drives[(int)args[1]] : null);
            var container = new UiDriveContainer(Fake<ICustomLogger>.Of((name, args) => null), service);
            EventHandler<ConnectionChangedEventArgs> handler = (sender, e) => { };

            container.Subscribe(handler);
            // The handler is subscribed before any drive is attached; after attaching to node 1
            // and then to node 2, it must be on drive 2.
            container.AttachToDrive(0, 1);
            container.AttachToDrive(0, 2);

            Assert.Contains((2, (object)handler), added);
        }

        [Fact]
        public void CallsThatStartTogetherAllCheckEveryProperty()
        {
            // Each closed Checked<TTag> type has its own cache, so each line races to build one.
            StartTogetherAndCheck<int>();
            StartTogetherAndCheck<long>();
            StartTogetherAndCheck<byte>();
            StartTogetherAndCheck<char>();
            StartTogetherAndCheck<bool>();
            StartTogetherAndCheck<double>();
        }

        private static void StartTogetherAndCheck<TTag>()
        {
            // The barrier holds all eight threads until each has arrived, so their calls start at
            // the same moment.
            var start = new System.Threading.Barrier(8);
            var thrown = new System.Collections.Concurrent.ConcurrentBag<Exception>();
            var workers = new System.Threading.Thread[8];
            for (var i = 0; i < workers.Length; i++)
            {
                workers[i] = new System.Threading.Thread(() =>
                {
                    start.SignalAndWait();
                    try
                    {
                        // Only the twelfth argument is null, so every call must report the
                        // lower-case "l" of the constructor, not the property L.
                        new Checked<TTag>("a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", null).CheckNotNull();
                    }
                    catch (Exception e)
                    {
                        // Collected so the test's own thread can check all eight exceptions after
                        // Join.
                        thrown.Add(e);
                    }
                });
                workers[i].Start();
            }

            foreach (var worker in workers)
            {
                worker.Join();
            }

            // Eight exceptions, each an ArgumentNullException naming "l", show that no racing call
            // skipped the check or named another property.
            Assert.Equal(8, thrown.Count);
            Assert.All(thrown, e => Assert.Equal("l", Assert.IsType<ArgumentNullException>(e).ParamName));
        }

        /// <summary>
        /// Twelve read-only string properties, set from the constructor by one tuple assignment;
        /// TTag is used only to make a distinct closed type for each call.
        /// </summary>
        private sealed class Checked<TTag>
        {
            public Checked(string a, string b, string c, string d, string e, string f, string g, string h, string i, string j, string k, string l)
            {
                (A, B, C, D, E, F, G, H, I, J, K, L) = (a, b, c, d, e, f, g, h, i, j, k, l);
            }

            public string A { get; }
            public string B { get; }
            public string C { get; }
            public string D { get; }
            public string E { get; }
            public string F { get; }
            public string G { get; }
            public string H { get; }
            public string I { get; }
            public string J { get; }
            public string K { get; }
            public string L { get; }
        }

        /// <summary>
        /// Minimal concrete view model built through the parameterless base constructor, so
        /// ConvertToValue can be called without a parameter.
        /// </summary>
        private sealed class TestParameterViewModel : ParameterViewModel
        {
            public override BitPointer NewParameterPointer() => null;

            public override BitPointer NewParameterPointer(uint value) => null;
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
