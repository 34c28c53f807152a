/*
 * Declares an export of translation grid items to a document file path, with a flag for grouping.
 */
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IConfigpkgTranslationsExporter
    {
        void Export(string docFilePath, IEnumerable<ExportConfigpkgTranslationsGridItem> translations, bool grouping);
    }
}
