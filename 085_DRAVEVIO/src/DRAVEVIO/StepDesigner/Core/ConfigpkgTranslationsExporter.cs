/*
 * Exports translation grid items to a Word document by writing them into a temporary resx file and
 * then converting that file with the inherited resx-to-Word conversion. Export runs the steps in
 * order: write the resx, convert it, then either report a corrupted document in a message box or
 * open the result. The temporary file is deleted whether or not the steps succeed. With grouping
 * on, items that share English text collapse into one resource whose name joins their ids with the
 * Separator resource.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Properties;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace DRAVEVIO.StepDesigner.Core
{
    public partial class ConfigpkgTranslationsExporter : ResxToWordExporter, IConfigpkgTranslationsExporter
    {
        public void Export(string docFilePath, IEnumerable<ExportConfigpkgTranslationsGridItem> translations, bool grouping)
        {
            // GetTempFileName creates an empty file on disk, so the finally block must delete it
            // even when WriteResx throws.
            var resxFilePath = Path.GetTempFileName();
            try
            {
                WriteResx(translations, resxFilePath, grouping);
                // On a failed conversion the user sees a message and the generated document is not
                // opened.
                var success = ConvertResx2Word(resxFilePath, docFilePath);
                if (!success)
                {
                    MessageBox.Show(Translator.Translate(Resources.DocumentIsCorrupted), Translator.Translate(Resources.ExportTranslations));
                    return;
                }

                ShowGeneratedDocument(docFilePath);
            }
            finally
            {
                if (File.Exists(resxFilePath))
                    File.Delete(resxFilePath);
            }
        }

        private static void WriteResx(IEnumerable<ExportConfigpkgTranslationsGridItem> translations, string resxFilePath, bool grouping)
        {
            using (var resxFileWriter = new ResXResourceWriter(resxFilePath))
            {
                if (grouping == true)
                {
                    // Example: three items with English text "Start" and ids A, B and C become one
                    // node named A, Separator, B, Separator, C. The node holds only the first
                    // item's Value, so the other items' values are not written.
                    foreach (var item in translations.GroupBy(x => x.EnglishText).Select(g =>
                        new { Value = g.First().Value, GlobalTranslationId = string.Join(Resources.Separator, g.Select(t => t.GlobalTranslationId).ToArray()), EnglishText = g.Key }))
                    {
                        // The English text travels as the node comment, which the importer reads
                        // back as the item's English text.
                        var dataNode = new ResXDataNode(item.GlobalTranslationId, item.Value)
                        {
                            Comment = item.EnglishText
                        };

                        resxFileWriter.AddResource(dataNode);
                    }
                }
                else
                {
                    // Without grouping, each item becomes its own node named by its translation
                    // id.
                    foreach (var item in translations)
                    {
                        var dataNode = new ResXDataNode(item.GlobalTranslationId, item.Value)
                        {
                            Comment = item.EnglishText
                        };

                        resxFileWriter.AddResource(dataNode);
                    }
                }
                

                resxFileWriter.Close();
            }
        }
    }
}
