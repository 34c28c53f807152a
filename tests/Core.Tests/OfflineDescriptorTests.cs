using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Core.Modules.OfflineModules.OfflineDriveContainer;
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
            var root = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(OfflineDriveSelector).Assembly.Location), "OfflineDescriptor"));
            var file = Assert.Single(root.EnumerateDirectories().SelectMany(sub => sub.GetFiles("*.offs")));

            using (var zip = ZipFile.Read(file.FullName))
            using (var m = new MemoryStream())
            {
                zip.Entries.First(f => f.FileName.EndsWith("offs")).Extract(m);
                m.Seek(0, SeekOrigin.Begin);
                var desObj = Assert.IsType<OfflineDriveDescriptor>(new XmlSerializer(typeof(OfflineDriveDescriptor)).Deserialize(XmlReader.Create(m)));

                var item = new OfflineDriveItemRef
                {
                    Family = desObj.Compatibility.Family,
                    Software = desObj.Compatibility.Software,
                    Variant = desObj.Compatibility.Variant,
                    FileRef = file.FullName
                };
                // What the dialog's list shows.
                Assert.Equal("DCS880|1.0|", item.ToString());
            }
        }
    }
}
