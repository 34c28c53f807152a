/*
 * Imports translations from a Word document by converting it into a temporary resx file, removing
 * the data entries that are not plain text, and reading the remaining entries back as grid items.
 * An entry whose name contains the Separator resource is split, so each translation id gets its
 * own item with the same comment and value. This reverses the grouping that the exporter applies.
 * A failed conversion shows a message and yields an empty list, and the temporary file is deleted
 * in every case.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

namespace DRAVEVIO.StepDesigner.Core
{
    public partial class ConfigpkgTranslationsImporter : ResxToWordExporter, IConfigpkgTranslationsImporter
    {
        public IEnumerable<ImportConfigpkgTranslationsGridItem> Import(string inputFilePath)
        {
            var result = new List<ImportConfigpkgTranslationsGridItem>();
            var resxFilePath = Path.GetTempFileName();
            try
            {
                var success = ConvertWord2Resx(inputFilePath, resxFilePath);
                if (!success)
                {
                    MessageBox.Show(Translator.Translate(Resources.DocumentIsCorrupted), Translator.Translate(Resources.ExportTranslations));
                    return new List<ImportConfigpkgTranslationsGridItem>();
                }

                // The XML is filtered before ResXResourceReader opens it, so only string entries
                // reach the reader below.
                KeepOnlyTextDataNodes(resxFilePath);

                using (var resxFileReader = new ResXResourceReader(resxFilePath))
                {
                    // With UseResXDataNodes set, enumeration yields ResXDataNode values that carry
                    // the Comment used as the English text. Without it, the ResXDataNode check
                    // below would skip every entry.
                    resxFileReader.UseResXDataNodes = true;
                    foreach (object resource in resxFileReader)
                    {
                        if (!(resource is System.Collections.DictionaryEntry item))
                        {
                            continue;
                        }

                        if (!(item.Value is ResXDataNode value))
                        {
                            continue;
                        }

                        // Entries that reference an external file are skipped, so only inline
                        // values become items.
                        if (value.FileRef != null)
                            continue;

                        // No type resolution service is supplied, and entries that produce no
                        // value are skipped.
                        var val = value.GetValue((ITypeResolutionService)null);
                        if (val == null)
                            continue;

                        if (value.Name.Contains(Resources.Separator))
                        {
                            // Example: the name A, Separator, B yields items A and B, each with
                            // the node's comment and value. RemoveEmptyEntries drops the empty
                            // pieces left by doubled or trailing separators.
                            var translationIds = value.Name.Split(new[] { Resources.Separator }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (var translationId in translationIds)
                            {
                                // Pieces made only of whitespace survive RemoveEmptyEntries, so
                                // they are dropped here.
                                if (string.IsNullOrWhiteSpace(translationId))
                                {
                                    continue;
                                }

                                var record = new ImportConfigpkgTranslationsGridItem(translationIdProvider, translationId, value.Comment, val.ToString());
                                result.Add(record);
                            }
                        }
                        else
                        {
                            var record = new ImportConfigpkgTranslationsGridItem(translationIdProvider, value.Name, value.Comment, val.ToString());
                            result.Add(record);
                        }
                    }

                    resxFileReader.Close();
                }
            }
            finally
            {
                if (File.Exists(resxFilePath))
                    File.Delete(resxFilePath);
            }

            return result;
        }

        /// <summary>
        /// Rewrites the temporary resx in place and removes only top-level data elements that are
        /// not plain strings. Headers, metadata and any other elements stay untouched.
        /// </summary>
        private static void KeepOnlyTextDataNodes(string resxFilePath)
        {
            // With XmlResolver set to null, the loader does not resolve external resources
            // referenced by the converted file.
            var document = new XmlDocument { XmlResolver = null };
            document.Load(resxFilePath);
            var root = document.DocumentElement;
            if (root == null)
                return;

            // Elements are collected first because removing children while iterating the live
            // ChildNodes list would disturb the iteration.
            var dataElements = new List<XmlElement>();
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node is XmlElement element && element.Name == "data")
                    dataElements.Add(element);
            }

            foreach (var element in dataElements)
            {
                // An element is dropped when it carries a mimetype, which marks serialized data,
                // or when it declares a type other than string.
                if (element.HasAttribute("mimetype") || !IsStringTypeName(element.GetAttribute("type")))
                    root.RemoveChild(element);
            }

            document.Save(resxFilePath);
        }

        private static bool IsStringTypeName(string typeName)
        {
            // Plain strings in resx usually have no type attribute, so a missing or empty type
            // counts as a string.
            if (string.IsNullOrEmpty(typeName))
                return true;

            // Only the part before the first comma is compared, so an assembly-qualified name such
            // as "System.String, mscorlib" still matches.
            return typeName.Split(',')[0].Trim() == typeof(string).FullName;
        }
    }
}
