/*
 * Runs the same one-parameter export through every fieldbus exporter from ExporterFactory and
 * checks each file it writes. Each case writes into its own fresh temporary folder, so only that
 * exporter's output is found there. The folder is deleted afterwards even if an assertion fails.
 * Only the CANopen case also checks a fixed block of its header text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Xunit;

namespace EDSExporter.Tests
{
    /// <summary>
    /// Each fieldbus type exports a parameter list through the templates shipped beside the
    /// exporter (030's Templates folder, copied to its output).
    /// </summary>
    [Collection("Templates")]
    public class ShippedTemplateTests
    {
        /// <summary>
        /// Only the CANOpen case passes the second argument; the others fall back to the
        /// parameter's default of null.
        /// </summary>
        [Theory]
        // The CANopen header comes from the XML header data (preferred over the text template):
        // only its object list writes the mandatory objects with a hex count.
        [InlineData(ExporterType.CANOpen, "[MandatoryObjects]\nSupportedObjects=0x2\n1=0x1000\n2=0x1001\n")]
        [InlineData(ExporterType.DeviceNet)]
        [InlineData(ExporterType.EtherCAT)]
        [InlineData(ExporterType.PowerLink)]
        [InlineData(ExporterType.EthernetIP)]
        [InlineData(ExporterType.ControlNet)]
        [InlineData(ExporterType.SREA01)]
        [InlineData(ExporterType.SREA50)]
        public void EachFieldbusTypeExportsAParameterListThroughItsShippedTemplate(ExporterType type, string fromTemplate = null)
        {
            var group = new EDSParameterGroup { GroupIndex = 23, Name = "Speed reference ramp" };
            group.AddParameter(new EDSDriveParameter(new DriveParameter
            {
                Group = 23, Index = 12, Name = "Acceleration time 1", NativeDataType = ParameterNativeDataType.Int32,
                EDSDataType = -1, DataInfo = 4, DisplayDecimals = 3, RawMin = 0.0, RawMax = 1800.0, RawValue = 20.0,
            }));
            var header = new EdsHeaderData { Drive = "ACS880", Application = "Speed", Option = "FECA-01",
                OptionVersionMajor = "3", OptionVersionMinor = "16", FileVersionMajor = "1", FileVersionMinor = "0" };
            var exporter = new ExporterFactory().GetExporter(type);
            // A GUID-named folder keeps cases apart, and the check below reads every file this
            // exporter writes there, not just the one named.
            string dir = Path.Combine(Path.GetTempPath(), "eds-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The target path is built from the header and the exporter's extension, as a
                // caller would build it.
                exporter.Export(Path.Combine(dir, header.CreateFileName(exporter.GetFileExtension())), new List<EDSParameterGroup> { group }, header);

                var files = Directory.GetFiles(dir);
                Assert.NotEmpty(files);
                foreach (var file in files)
                {
                    string text = File.ReadAllText(file);
                    // Each file written must mention the parameter, and none may contain "%@".
                    Assert.Contains("Acceleration", text);
                    Assert.DoesNotContain("%@", text);
                    // The expected block is compared with carriage returns stripped.
                    if (fromTemplate != null)
                        Assert.Contains(fromTemplate, text.Replace("\r", ""));
                }
            }
            finally
            {
                // The recursive delete runs in the finally block, so the folder is removed even
                // when the export or an assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
