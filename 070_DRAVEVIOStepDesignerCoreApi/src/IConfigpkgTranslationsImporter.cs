/*
 * Declares an import that takes an input file path and returns a sequence of translation grid
 * items.
 */
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IConfigpkgTranslationsImporter
    {
        IEnumerable<ImportConfigpkgTranslationsGridItem> Import(string inputFilePath);
    }
}
