/*
 * Tests for the Word report formatter. Each test gets its own temporary folder and makes it the
 * working folder, because the formatter reads its style, numbering and footer templates from
 * there. Format writes a minimal data file, an XSLT transform and those templates, plus two image
 * files in the FileUtils temp path, then runs WordFormatter.Format. The tests open the resulting
 * .docx with the Open XML SDK to check its body text, footers and image parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DRAVEVIO.DriveStartup.Implementation.Reporting;
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.DriveStartup.Utils;
using Xunit;

namespace WizardDrive.Tests
{
    public class WordFormatterTests : IDisposable
    {
        /// <summary>
        /// The WordprocessingML namespace, shared by the transform and every template file so that
        /// the elements land in the Word namespace.
        /// </summary>
        private const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>
        /// A new Guid per test-class instance keeps the tests' folders apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wizb-report-" + Guid.NewGuid().ToString("N"));
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly QuietLogger logger = new QuietLogger();
        private readonly FileUtils fileUtils;

        public WordFormatterTests()
        {
            Directory.CreateDirectory(dir);
            // The formatter reads its style, numbering and footer templates from the working folder.
            Environment.CurrentDirectory = dir;
            fileUtils = new FileUtils(new FileSystem(), logger);
        }

        public void Dispose()
        {
            // The old working folder is put back first, so the process is no longer working inside
            // the folder that is then deleted.
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(dir, true);
        }

        private void Write(string name, string text) => File.WriteAllText(Path.Combine(dir, name), text);

        [Fact]
        public void Writes_the_transformed_data_and_the_footers_into_a_word_document()
        {
            string output = Format("<Report><Drive>ACS-880 pump</Drive></Report>",
                "<xsl:param name='signatureFooter'/>" +
                "<xsl:template match='/'><w:document><w:body><w:p><w:r><w:t><xsl:value-of select='/Report/Drive'/></w:t></w:r></w:p></w:body></w:document></xsl:template>",
                null);

            using (var document = WordprocessingDocument.Open(output, false))
            {
                Assert.Equal("ACS-880 pump", document.MainDocumentPart.Document.Body.InnerText);
                // Without a report definition the footers get the translated default texts.
                var footers = document.MainDocumentPart.FooterParts.Select(f => f.Footer.InnerText).OrderBy(t => t).ToList();
                // The placeholder words in footer1.xml and footer2.xml come out replaced by these
                // texts, sorted here so that the footer order does not matter.
                Assert.Equal(new[] { "FORMATTERS_DATA_LOGGER_BINARY", "FORMATTERS_SIGNATURE" }, footers);
                // One image part each for logo.png and image.bmp written by Format.
                Assert.Equal(2, document.MainDocumentPart.ImageParts.Count());
            }
        }

        [Fact]
        public void Footer_text_from_the_report_definition_keeps_its_ampersand()
        {
            // The attribute holds XML escapes. The footer must show each character once,
            // unescaped, for example "&amp;" becomes "&" and not "&amp;amp;".
            Write("definition.xml", "<Report><LeftFooter text='Smith &amp; Sons &lt;QA&gt;' /></Report>");
            var definition = new ReportDefinition(Path.Combine(dir, "definition.xml"), "pkg", logger, new NoSchemaCheck());
            string output = Format("<Report><Drive>pump</Drive></Report>",
                "<xsl:template match='/'><w:document><w:body><w:p/></w:body></w:document></xsl:template>",
                definition);

            using (var document = WordprocessingDocument.Open(output, false))
            {
                var footers = document.MainDocumentPart.FooterParts.Select(f => f.Footer.InnerText).ToList();
                Assert.Contains("Smith & Sons <QA>", footers);
            }
        }

        /// <summary>Formats a report of the given data through a transform with the given body, beside the
        /// styles, numbering, footers and images that the formatter reads, and returns the written file.</summary>
        private string Format(string data, string transformBody, ReportDefinition definition)
        {
            Write("data.xml", data);
            Write("project.xml", "<Project/>");
            Write("transform.xslt",
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:w='" + W + "'>" +
                transformBody +
                "</xsl:stylesheet>");
            Write("styles", "<w:styles xmlns:w='" + W + "'/>");
            Write("numbering", "<w:numbering xmlns:w='" + W + "'/>");
            Write("footer1.xml", "<w:ftr xmlns:w='" + W + "'><w:p><w:r><w:t>signatureFooter</w:t></w:r></w:p></w:ftr>");
            Write("footer2.xml", "<w:ftr xmlns:w='" + W + "'><w:p><w:r><w:t>dataLoggerBinaries</w:t></w:r></w:p></w:ftr>");
            // The images go into fileUtils.GetTempPath(), not the test folder.
            File.WriteAllBytes(Path.Combine(fileUtils.GetTempPath(), "logo.png"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(fileUtils.GetTempPath(), "image.bmp"), new byte[] { 4, 5, 6 });
            string output = Path.Combine(dir, "report.docx");

            // The formatter is created and disposed around one Format call. The null arguments are
            // the parts the formatter does not need here.
            using (var formatter = new WordFormatter(null, null, null, definition, fileUtils, Path.Combine(dir, "transform.xslt"), null, logger))
            {
                formatter.Format(new FormatterInputData
                {
                    XmlTemplateFile = Path.Combine(dir, "data.xml"),
                    ProjFilePath = Path.Combine(dir, "project.xml"),
                    OutputFile = output,
                    Hyperlinks = new List<string>(),
                    PlotDirectory = Path.Combine(dir, "plots"),
                    DataLoggersDirectory = Path.Combine(dir, "loggers")
                });
            }

            return output;
        }

        /// <summary>
        /// A schema checker that accepts every file, so that the report definition loads without a
        /// schema.
        /// </summary>
        private sealed class NoSchemaCheck : ISchemaUtils
        {
            public void Validate(string fileToValidation, string schemaDir) { }
            public void ValidateAgainstSchemaString(string fileToValidation, string schema) { }
            public void ValidateAgainstSchemaString(Stream fileToValidation, string schema) { }
            public void ValidateContentAgainstSchemaString(string content, string schema, bool shouldValidateWarnings = true) { }
        }

        [Theory]
        [InlineData(@"C:\Projects\Pump 1\plot.bmp", "C__Projects_Pump_1_plot_bmp")]
        [InlineData("ok_name", "ok_name")]
        public void Paths_become_relationship_ids_without_special_characters(string path, string id)
        {
            using (var formatter = new WordFormatter(null, null, null, null, fileUtils, "transform.xslt", null, logger))
            {
                Assert.Equal(id, formatter.RemoveSpecialChars(path));
            }
        }
    }
}
