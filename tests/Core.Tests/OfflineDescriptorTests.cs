using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Core.Backup;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Utils;
using Ionic.Zip;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// "Create offline drive" lists what OfflineDriveSelector.InitalizeContainer reads from
    /// OfflineDescriptor/*/*.offs beside Core.dll. The selector's instance is made with
    /// InstanceContainer, whose WPF-typed fields do not load under Mono, so its reading of the
    /// shipped descriptor (Core's OfflineDescriptor folder) is taken here step by step.
    /// </summary>
    public class OfflineDescriptorTests
    {
        [Fact]
        public void ShippedDescriptorReadsAsTheSelectorReadsIt()
        {
            var item = ShippedDescriptor();
            // What the dialog's list shows.
            Assert.Equal("DCS880|DCS8 v1.0|", item.ToString());
        }

        /// <summary>
        /// What "Create offline drive" makes of the shipped descriptor (OfflineDriveServer.AddDrive), and what its
        /// save reads from the package: the drive's parameters and its default backup.
        /// </summary>
        [Fact]
        public void OfflineDriveIsMadeFromTheShippedDescriptor()
        {
            Logger.Instance = new CustomLoggerLog4Net();
            var drive = new OfflineDriveX80(ShippedDescriptor(), "DCS880__DCS8 v1.0__#$%.1");

            // The port name from the version text ("DCS8" + "1" + "0" + "0").
            Assert.Equal("DCS8100", drive.Properties.ChannelAddress);
            // The groups that the drive hands to its parameter source (OfflineDriveParameterSourceX80, whose
            // WPF-typed field does not load under Mono), read from the package's table of contents and parameter table.
            var groupList = (List<IDriveParameterGroup>)typeof(OfflineDriveX80).GetMethod("GetDriveOfflineParameterDescriptions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drive, null);
            var groups = groupList.ToDictionary(g => g.Index, g => g.ParameterList.Select(p => p.Index).ToArray());
            Assert.Equal(new[] { 11, 12 }, groups[30]);
            Assert.Equal(new[] { 2, 3, 11 }, groups[99]);
            // "100,0" with one decimal is held scaled, as the drive holds it.
            Assert.Equal(1000.0, groupList.Single(g => g.Index == 99).ParameterList.First().Parameter.Value);

            // SaveOfflineDrive reads the package's backup (the first entry named after the family) as backup items.
            var backup = (MemoryStream)typeof(OfflineDriveX80).GetMethod("GetBackupContainer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drive, null);
            Assert.NotNull(new BackupDataConverter(null).Decode(backup.ToArray()));
        }

        /// <summary>
        /// The drive's language files are taken out of its package (SetFilesToLocalXML) grouped by status group: a file
        /// whose path holds the folders of two status groups is taken once.
        /// </summary>
        [Fact]
        public void AFileInTheFoldersOfTwoStatusGroupsIsTakenOutOnce()
        {
            Assert.Equal(new[] { "Texts.xml" }, TakeOut(new[] { "Status", "Drive" }, @"Texts\Status\Drive\Texts.xml"));
        }

        /// <summary>
        /// A file in a status group's folder and in the "_" folder takes one place, so the "_" folder's next file is taken too.
        /// </summary>
        [Fact]
        public void AFileInAStatusGroupAndTheFirstFilesFolderLeavesRoomForTheNext()
        {
            Assert.Equal(new[] { "Texts.xml", "Units.xml" }, TakeOut(new[] { "Status" }, @"Texts\Status\_\Texts.xml", @"Texts\_\Units.xml"));
        }

        /// <summary>
        /// The names of the files that the drive of the shipped descriptor takes out of a package holding the given
        /// files, with the given status groups and no language file entries of its own.
        /// </summary>
        static string[] TakeOut(string[] statusGroups, params string[] files)
        {
            Logger.Instance = new CustomLoggerLog4Net();
            var item = ShippedDescriptor();
            var drive = new OfflineDriveX80(item, "DCS880__DCS8 v1.0__#$%.1");
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var groups = (List<string>)typeof(OfflineDriveX80).GetField("_monitoringSignalList", flags).GetValue(drive);
            groups.Clear();
            groups.AddRange(statusGroups);
            ((IList)typeof(OfflineDriveX80).GetField("_indexedGroups", flags).GetValue(drive)).Clear();

            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            item.FileRef = folder + ".zip";
            try
            {
                using (var zip = new ZipFile())
                {
                    foreach (var file in files)
                        zip.AddEntry(file.Substring(file.LastIndexOf('\\') + 1), "<Texts />");
                    zip.Save(item.FileRef);
                }
                var setFiles = typeof(OfflineDriveX80).GetMethod("SetFilesToLocalXML", flags);
                var args = new object[] { Activator.CreateInstance(setFiles.GetParameters()[0].ParameterType.GetElementType()),
                    folder + Path.DirectorySeparatorChar, files.ToList(), null };
                setFiles.Invoke(drive, args);

                return ((List<string>)args[3]).Select(f => f.Substring(f.LastIndexOf('\\') + 1)).ToArray();
            }
            finally
            {
                File.Delete(item.FileRef);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        static OfflineDriveItemRef ShippedDescriptor()
        {
            var root = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(OfflineDriveSelector).Assembly.Location), "OfflineDescriptor"));
            var file = Assert.Single(root.EnumerateDirectories().SelectMany(sub => sub.GetFiles("*.offs")));

            using (var zip = ZipFile.Read(file.FullName))
            using (var m = new MemoryStream())
            {
                zip.Entries.First(f => f.FileName.EndsWith("offs")).Extract(m);
                m.Seek(0, SeekOrigin.Begin);
                var desObj = Assert.IsType<OfflineDriveDescriptor>(new XmlSerializer(typeof(OfflineDriveDescriptor)).Deserialize(XmlReader.Create(m)));

                return new OfflineDriveItemRef
                {
                    Family = desObj.Compatibility.Family,
                    Software = desObj.Compatibility.Software,
                    Variant = desObj.Compatibility.Variant,
                    FileRef = file.FullName
                };
            }
        }
    }
}
