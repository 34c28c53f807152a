/*
 * Checks the report template merger resolved from the wizard container that
 * ProjectRoundTripTests.Wizard builds. When the main template has a SampleRoot root, the
 * additional template's File entries are appended after the main one's and its other sections are
 * copied in. The result is written to a file in the system temp folder named after the main file.
 * When the main template has any other root, the merger returns the main path and leaves the file
 * as it was. Each test writes its templates into its own folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using DRAVEVIO.WizardEngine.Api.Reporting;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// The report customizer's merge of the main report template with an additional one, through the merger the wizard
    /// registers.
    /// </summary>
    public class ReportTemplateMergeTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dsreport-" + Guid.NewGuid().ToString("N"));

        public ReportTemplateMergeTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AdditionalTemplateIsMergedIntoACopyOfTheMainOne()
        {
            string main = Path.Combine(dir, "Main.xml");
            string extra = Path.Combine(dir, "Extra.xml");
            File.WriteAllText(main, "<SampleRoot><Files><File Name=\"main.docx\" /></Files></SampleRoot>");
            File.WriteAllText(extra, "<SampleRoot><Files><File Name=\"extra.docx\" /></Files><Warnings><Warning Name=\"w\" /></Warnings></SampleRoot>");
            using (var container = new ProjectRoundTripTests.Wizard().Build())
            {
                string merged = container.Resolve<IReportTemplateMerger>().MergeFiles(
                    new ReportMergerModel(main, "main", null), new[] { new ReportMergerModel(extra, "extra", null) });

                // The merged copy is written to the temp root and not to dir, so Dispose would not
                // remove it; the test deletes it itself at the end.
                Assert.Equal(Path.Combine(Path.GetTempPath(), "Main.xml"), merged);
                var root = XDocument.Load(merged).Root;
                // The main template's file comes first, followed by the one taken from the
                // additional template.
                Assert.Equal(new[] { "main.docx", "extra.docx" }, root.Element("Files").Elements().Select(f => (string)f.Attribute("Name")).ToArray());
                Assert.Equal("w", (string)root.Element("Warnings").Element("Warning").Attribute("Name"));
                File.Delete(merged);
            }
        }

        [Fact]
        public void MainTemplateWithoutTheSampleRootIsKeptAsItIs()
        {
            string main = Path.Combine(dir, "Plain.xml");
            string extra = Path.Combine(dir, "Extra.xml");
            File.WriteAllText(main, "<OtherRoot />");
            File.WriteAllText(extra, "<SampleRoot><Files><File Name=\"extra.docx\" /></Files></SampleRoot>");
            using (var container = new ProjectRoundTripTests.Wizard().Build())
            {
                string merged = container.Resolve<IReportTemplateMerger>().MergeFiles(
                    new ReportMergerModel(main, "main", null), new[] { new ReportMergerModel(extra, "extra", null) });

                // Here no copy is made: the merger returns the main template's own path and leaves
                // its contents untouched.
                Assert.Equal(main, merged);
                Assert.Equal("<OtherRoot />", File.ReadAllText(merged));
            }
        }
    }
}
