/*
 * Tests for reading a tab-separated drive software export. Reader wires a parameter factory and a
 * software-info provider loaded from a one-entry software-types file. That file maps the prefix
 * AINF to board type ZCU-14. A file is accepted only with the expected header and a
 * software-version line, and parameters are then looked up under an address that uses the board
 * type. The last test covers the line parser on input whose final line has no line break.
 */
using System;
using System.IO;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase;
using Xunit;

namespace WizardDrive.Tests
{
    public class DriveSoftwareExportTests
    {
        /// <summary>
        /// The header line the reader expects, as eight tab-separated names.
        /// </summary>
        private const string Header = "DriveAddress\tUnitSystem\tid\tdescription\tminSpeed\tmaxSpeed\texample\tScaling";
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly QuietLogger logger = new QuietLogger();

        /// <summary>
        /// Creates the folder on first use, so every helper file ends up in the same random folder.
        /// </summary>
        private string Write(string name, string text)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        private DriveSoftwareExportReader Reader()
        {
            var resolver = new DisplayFormatEnumResolver(logger);
            var factory = new ParameterFactory(new DisplayFormatValueConverter(new DisplayUnitFactory(resolver), logger), resolver);
            var softwareTypes = Write("software.xml",
                "<SoftwareTypes><SoftwareType prefix='AINF' boardType='ZCU-14' driveType='ACS880' boardPlatform='Unicos' /></SoftwareTypes>");
            return new DriveSoftwareExportReader(factory, logger) { SoftwareInfoProvider = new SoftwareInfoProvider(softwareTypes) };
        }

        /// <summary>
        /// Builds one data row of ten tab-separated fields: two empty, id, unit, an empty field,
        /// min, max, example, "1" and description.
        /// </summary>
        private static string Line(string id, string unit, string min, string max, string example, string description) =>
            string.Join("\t", "", "", id, unit, "", min, max, example, "1", description);

        [Fact]
        public void A_drive_software_export_is_read_with_the_board_type_of_its_software()
        {
            var file = Write("export.txt", string.Join("\n", Header,
                Line("P.99.07 ", "", "", "", "AINF7 3.1", "Software version"),
                Line("P.46.01 ", "rpm", "0", "30000", "1500", "Speed scaling"), ""));
            var reader = Reader();

            reader.Load(file);

            // "P.46.01 " is looked up as "ZCU-14.46.1". The board type takes the place of "P" and
            // the index loses its leading zero.
            var speed = reader.GetParameter("ZCU-14.46.1");
            Assert.Equal("rpm", speed.Unit);
            Assert.Equal("0", speed.Min);
            Assert.Equal("30000", speed.Max);
            Assert.Equal("1500", speed.DefaultValue);
        }

        [Fact]
        public void A_file_of_another_kind_or_without_the_software_version_is_refused()
        {
            var reader = Reader();
            // A file without the expected header fails with IOException. A file with the header
            // but no software-version row throws exactly System.Exception.
            Assert.Throws<IOException>(() => reader.Load(Write("other.txt", "Name\tValue\n")));
            Assert.Throws<Exception>(() => reader.Load(Write("nosw.txt", Header + "\n" + Line("P.46.01 ", "rpm", "0", "30000", "1500", "Speed scaling") + "\n")));
        }

        [Fact]
        public void A_last_line_without_a_line_break_is_read()
        {
            var parser = new CSVParser("a\tb\nc\td", '\t');

            Assert.Equal(new[] { "a", "b" }, parser.ReadToEndOfLine());
            Assert.Equal(new[] { "c", "d" }, parser.ReadToEndOfLine());
            // Null marks the end of input once both lines have been returned.
            Assert.Null(parser.ReadToEndOfLine());
        }
    }
}
