/*
 * Exercises the fieldbus exporters built by ExporterFactory and the static formatter they use.
 * Each export test builds parameter groups with Param, writes them to a temporary file and reads
 * the file back. Those files are then checked against exact EDS text or, for EtherCAT, XML nodes.
 * The formatter tests cover scaling by display decimals and clamping to 32-bit ranges, and the
 * 16-bit variant shrinks values by tens until they fit.
 */
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Xunit;

namespace EDSExporter.Tests
{
    /// <summary>
    /// Sharing the Templates collection with ShippedTemplateTests makes xUnit run the two classes
    /// one after another, never in parallel.
    /// </summary>
    [Collection("Templates")]
    public class EdsExportTests
    {
        /// <summary>
        /// Wraps a DriveParameter with the fields the exporters read. RawMin, RawMax and RawValue
        /// are objects, so a test can pass doubles, unsigned values, ints or null.
        /// </summary>
        static EDSDriveParameter Param(int group, int index, string name, ParameterNativeDataType type,
            int edsType, uint dataInfo, int decimals, object min, object max, object value, bool locked = false)
        {
            return new EDSDriveParameter(new DriveParameter
            {
                Group = group, Index = index, Name = name, NativeDataType = type, EDSDataType = edsType,
                DataInfo = dataInfo, DisplayDecimals = decimals, RawMin = min, RawMax = max, RawValue = value,
                IsLocked = locked,
            });
        }

        [Fact]
        public void CanOpenExportWritesTheHeaderAndOneObjectPerFilledGroup()
        {
            var speed = new EDSParameterGroup { GroupIndex = 1, Name = "Speed" };
            speed.AddParameter(Param(1, 2, "Ramp", ParameterNativeDataType.Int16, -1, 1, 1, -100.0, 100.0, 125));
            speed.AddParameter(Param(1, 10, "Mode", ParameterNativeDataType.None, 0x8000, 8, 0, 0u, 5u, 3u, true));
            // Group 2 has no parameters, so it must not get an object of its own.
            var groups = new List<EDSParameterGroup> { speed, new EDSParameterGroup { GroupIndex = 2, Name = "Empty" } };
            var header = new EdsHeaderData { Drive = "ACS880", Application = "Speed", FileVersionMajor = "1", FileVersionMinor = "0" };
            var exporter = new ExporterFactory().GetExporter(ExporterType.CANOpen);
            // The file name comes from the header plus the exporter's own extension, as checked
            // below.
            string file = Path.Combine(Path.GetTempPath(), header.CreateFileName(exporter.GetFileExtension()));

            exporter.Export(file, groups, header);

            // Carriage returns are stripped, so the expected text can use \n whatever line endings
            // the exporter writes.
            string eds = File.ReadAllText(file).Replace("\r", "");
            File.Delete(file);
            Assert.Equal("ACS880_Speed_filerev1.0.EDS", Path.GetFileName(file));
            Assert.Contains("Description=EDS file for FCAN-01 and ACS880 Speed", eds);
            // The shipped header data fixes no manufacturer objects: only the filled group is listed.
            Assert.Contains("[ManufacturerObjects]\nSupportedObjects=1\n1=0x4001\n", eds);
            Assert.DoesNotContain("[4002]", eds);
            // The sub-index of each parameter is its index in hex: index 2 is Sub2 and index 10 is
            // SubA.
            Assert.Contains("[4001]\nSubNumber=0x3\nParameterName=Group 1 Speed", eds);
            Assert.Contains("[4001Sub0]\nParameterName=Number Of Entries\nObjectType=0x007\nDataType=0x005\nLowLimit=0x002\nHighLimit=0xB\nDefaultValue=0xA", eds);
            // Ramp has DisplayDecimals 1, so the limits -100.0 and 100.0 become -1000 and 1000.
            // DataType 0x3 is the CANopen INTEGER16 type, and an unlocked parameter is RW.
            Assert.Contains("[4001Sub2]\nParameterName=01.02 Ramp\nObjectType=0x7\nDataType=0x3\nLowLimit=-1000\nHighLimit=1000\nAccessType=RW\nDefaultValue=125\n", eds);
            // 0x8000 marks an enumerator: its native type is 0x8000 / 0x1000 = 8, unsigned 32 bit.
            Assert.Contains("[4001SubA]\nParameterName=01.10 Mode\nObjectType=0x7\nDataType=0x7\nLowLimit=0\nHighLimit=5\nAccessType=RO\nDefaultValue=\n", eds);
        }

        // In 16-bit mode a parameter without 16-bit support keeps its 32-bit type, matching its bit size.
        [Fact]
        public void EtherCatSixteenBitExportKeepsTheTypeOfA32BitParameter()
        {
            var group = new EDSParameterGroup { GroupIndex = 23, Name = "Ramp" };
            // DataInfo 4 with a 32-bit native type.
            group.AddParameter(Param(23, 12, "Acceleration", ParameterNativeDataType.Int32, -1, 4, 3, 0.0, 1800.0, 20.0));
            // Use16BitFileName switches the export to 16-bit mode.
            var header = new EdsHeaderData { Drive = "ACS880", Application = "Speed", Option = "FECA-01", OptionVersionMajor = "3",
                OptionVersionMinor = "16", FileVersionMajor = "1", FileVersionMinor = "0", Use16BitFileName = true };
            var exporter = new ExporterFactory().GetExporter(ExporterType.EtherCAT);
            string file = Path.GetTempFileName();

            exporter.Export(file, new List<EDSParameterGroup> { group }, header);

            var doc = new System.Xml.XmlDocument();
            doc.Load(file);
            File.Delete(file);
            // The parameter is found by its name, formatted as group.index followed by the
            // parameter name: 23 and 12 give "23.12 Acceleration".
            var item = doc.SelectSingleNode("//SubItem[Name='23.12 Acceleration']");
            Assert.Equal("DINT", item["Type"].InnerText);
            Assert.Equal("32", item["BitSize"].InnerText);
        }

        // A drive name shorter than six characters is described and exported with the generic header.
        [Fact]
        public void CanOpenExportTakesAShortDriveName()
        {
            // "ACS" is three characters, below the six that the comment above sets as the limit
            // for the generic header.
            var header = new EdsHeaderData { Drive = "ACS", Application = "Speed", FileVersionMajor = "1", FileVersionMinor = "0" };
            var exporter = new ExporterFactory().GetExporter(ExporterType.CANOpen);
            Assert.Equal("ACS with FCAN01", exporter.GetDescription(header.Drive, ""));
            string file = Path.GetTempFileName();

            // With no groups, the header is still written and lists zero manufacturer objects.
            exporter.Export(file, new List<EDSParameterGroup>(), header);

            string eds = File.ReadAllText(file).Replace("\r", "");
            File.Delete(file);
            Assert.Contains("[ManufacturerObjects]\nSupportedObjects=0\n", eds);
        }

        [Theory]
        [InlineData(ExporterType.Undefined, null)]
        [InlineData(ExporterType.SREA50, "SREA50")]
        public void FactoryGivesTheExporterOfTheType(ExporterType type, string option)
        {
            // The null-conditional operator turns the factory's null for Undefined into a null
            // option name.
            Assert.Equal(option, new ExporterFactory().GetExporter(type)?.GetOptionName());
        }

        [Theory]
        [InlineData(4u, 2, 12.5, "1250")]          // scaled by 10^decimals
        [InlineData(8u, 0, -3.0, "0")]             // unsigned clamps below at 0
        [InlineData(4u, 0, 3e10, "2147483647")]    // signed clamps at Int32.MaxValue
        [InlineData(8u, 1, 5e9, "4294967295")]     // unsigned clamps at UInt32.MaxValue
        public void FormatScalesAndClampsToTheType(uint dataInfo, int decimals, double value, string text)
        {
            // Limits and value are null: only dataInfo, decimals and the passed value feed the
            // result.
            var p = Param(1, 1, "P", ParameterNativeDataType.None, -1, dataInfo, decimals, null, null, null);
            Assert.Equal(text, EDSParameterFormatter.Format(value, p));
        }

        // An integer raw value is formatted like a double one.
        [Fact]
        public void Format16bitTakesAnIntegerValue()
        {
            var p = Param(1, 1, "P", ParameterNativeDataType.None, -1, 1u, 0, null, null, null);
            // An int -300 with no decimals and a signed target is written unchanged.
            Assert.Equal("-300", EDSParameterFormatter.Format16bit(-300, p, true));
        }

        /// <summary>
        /// 70000 exceeds the unsigned 16-bit maximum of 65535, and one division gives 7000. -40000
        /// is below the signed minimum of -32768 and becomes -4000. A negative value with an
        /// unsigned target gives 0.
        /// </summary>
        [Theory]
        [InlineData(2u, 70000.0, false, "7000")]   // out of range: divided by 10 until it fits
        [InlineData(2u, -5.0, false, "0")]
        [InlineData(1u, -40000.0, true, "-4000")]
        public void Format16bitShrinksValuesIntoSixteenBits(uint dataInfo, double value, bool signed, string text)
        {
            var p = Param(1, 1, "P", ParameterNativeDataType.None, -1, dataInfo, 0, null, null, null);
            Assert.Equal(text, EDSParameterFormatter.Format16bit(value, p, signed));
        }
    }
}
