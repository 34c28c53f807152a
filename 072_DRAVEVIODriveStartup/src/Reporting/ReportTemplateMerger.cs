/*
 * Combines several XML report templates into one. Each additional template's Files, Assemblies,
 * DynamicContent and Warnings sections are folded into the main template's SampleRoot. Elements
 * picked by the shared name list are stamped with a ToBeMerge attribute holding the ConfigId of
 * the template they came from. MergeFiles is the file-based entry: it reads each template through
 * the injected file system, puts the text on each model's Content, calls Merge, and writes the
 * result to a temporary file. Merge returns either merged XML text or the main template path, and
 * MergeFiles checks for the path to tell that nothing was merged.
 */
using DRAVEVIO.DriveStartup.Extensions;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.Reporting;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO.Abstractions;

namespace DRAVEVIO.DriveStartup.Reporting
{
    public class ReportTemplateMerger : IReportTemplateMerger
    {
        /// <summary>
        /// Element names passed to the Descendants extension to choose which elements get the
        /// ToBeMerge tag, both in the main root and in each merged section.
        /// </summary>
        private readonly IList<string> mergeAssemblyAttributes;
        private readonly IFileSystem fileSystem;
        private readonly IDSLoggerManager loggerManager;

        public ReportTemplateMerger(IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            this.mergeAssemblyAttributes = (IList<string>)new List<string>()
            {
              "Name",
              "LanguagePath",
              "ImagePath",
              "FilePath"
            };
            this.fileSystem = fileSystem;
            this.loggerManager = loggerManager;
        }

        public string Merge(
          ReportMergerModel mainTemplateMergerModel,
          IEnumerable<ReportMergerModel> additionalTemplatesMergerModels)
        {
            try
            {
                if (mainTemplateMergerModel == null)
                    return null;
                // With a blank main path or no additional templates, the path is returned
                // unchanged, so in this case the result is a path rather than XML.
                if (string.IsNullOrWhiteSpace(mainTemplateMergerModel.TemplateFilePath) || additionalTemplatesMergerModels == null || additionalTemplatesMergerModels.Count<ReportMergerModel>() == 0)
                    return mainTemplateMergerModel.TemplateFilePath;
                // Parses the main model's Content, which must already be filled in, as MergeFiles
                // does. A root other than SampleRoot gives null, and the path is returned.
                XElement element1 = XDocument.Parse(mainTemplateMergerModel.Content).Element((XName)"SampleRoot");
                if (element1 == null)
                    return mainTemplateMergerModel.TemplateFilePath;
                // Main-template elements are tagged first so they stay distinguishable from
                // imported ones, and an existing nonblank ToBeMerge is kept. For example, with
                // ConfigId "A", a FilePath element lacking the attribute gets ToBeMerge="A".
                element1.Descendants(this.mergeAssemblyAttributes).Where<XElement>((Func<XElement, bool>)(q =>
                {
                    XAttribute source = q.Attribute((XName)"ToBeMerge");
                    return source == null || string.IsNullOrWhiteSpace(source.Value);
                })).SetAttribute("ToBeMerge", (object)mainTemplateMergerModel.ConfigId);
                // Each additional template is merged on its own. A parse or merge error is logged
                // and the loop continues, but sections already added to the main root before the
                // error stay there.
                foreach (ReportMergerModel additionalTemplatesMergerModel in additionalTemplatesMergerModels)
                {
                    XElement element2 = (XElement)null;
                    try
                    {
                        element2 = XDocument.Parse(additionalTemplatesMergerModel.Content).Element((XName)"SampleRoot");
                        if (element2 != null)
                        {
                            // Sections are merged in this fixed order. Files, Assemblies and
                            // Warnings append children without checks, while DynamicContent skips
                            // entries whose id or name already exists.
                            this.mergeElementByTagName(element1, element2, "Files", additionalTemplatesMergerModel.ConfigId);
                            this.mergeElementByTagName(element1, element2, "Assemblies", additionalTemplatesMergerModel.ConfigId);
                            this.mergeDynamicContent(element1, element2, additionalTemplatesMergerModel.ConfigId);
                            this.mergeElementByTagName(element1, element2, "Warnings", additionalTemplatesMergerModel.ConfigId);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.loggerManager.LogError(ex);
                    }
                }
                // Serializes only the root element with indentation, so no XML declaration is
                // included.
                return element1.ToString(SaveOptions.None);
            }
            catch (Exception ex)
            {
                // Failures outside the per-template loop, such as invalid main XML, fall back to
                // the main template path.
                this.loggerManager.LogError(ex);
                return mainTemplateMergerModel.TemplateFilePath;
            }
        }

        public string MergeFiles(
          ReportMergerModel mainTemplateMergerModel,
          IEnumerable<ReportMergerModel> additionalTemplatesMergerModels)
        {
            if (mainTemplateMergerModel == null)
                return null;
            if (string.IsNullOrWhiteSpace(mainTemplateMergerModel.TemplateFilePath) || additionalTemplatesMergerModels == null || additionalTemplatesMergerModels.Count<ReportMergerModel>() == 0)
                return mainTemplateMergerModel.TemplateFilePath;
            // The text read from disk overwrites any Content already on the model, because Merge
            // parses Content rather than the path.
            string mainContent = this.readFileSafe(mainTemplateMergerModel.TemplateFilePath);
            if (string.IsNullOrWhiteSpace(mainContent))
                return mainTemplateMergerModel.TemplateFilePath;
            mainTemplateMergerModel.Content = mainContent;
            List<ReportMergerModel> reportMergerModelList = new List<ReportMergerModel>();
            // Additional templates that are missing or unreadable are dropped. The rest get their
            // Content set, and if none remain the main path is returned.
            foreach (ReportMergerModel additionalTemplatesMergerModel in additionalTemplatesMergerModels)
            {
                string templateFilePath = additionalTemplatesMergerModel.TemplateFilePath;
                string additionalContent = this.readFileSafe(templateFilePath);
                if (!string.IsNullOrWhiteSpace(additionalContent))
                {
                    additionalTemplatesMergerModel.Content = additionalContent;
                    reportMergerModelList.Add(additionalTemplatesMergerModel);
                }
            }
            if (reportMergerModelList.Count == 0)
                return mainTemplateMergerModel.TemplateFilePath;
            string mergedContent = this.Merge(mainTemplateMergerModel, (IEnumerable<ReportMergerModel>)reportMergerModelList);
            // An empty result, the template path (a failed merge), or text identical to the file
            // as read, means nothing was merged, so no temporary file is written.
            if (string.IsNullOrWhiteSpace(mergedContent) || mergedContent == mainContent || mergedContent == mainTemplateMergerModel.TemplateFilePath)
                return mainTemplateMergerModel.TemplateFilePath;
            try
            {
                // Writes into the temp directory under the main template's file name, so two
                // merges of templates with the same name overwrite each other. Any write error
                // returns the original path.
                string tempPath = this.fileSystem.Path.GetTempPath();
                string newFilePath = this.fileSystem.Path.Combine(tempPath, this.fileSystem.Path.GetFileName(mainTemplateMergerModel.TemplateFilePath));
                this.fileSystem.File.WriteAllText(newFilePath, mergedContent, Encoding.UTF8);
                return newFilePath;
            }
            catch
            {
                return mainTemplateMergerModel.TemplateFilePath;
            }
        }

        /// <summary>
        /// Returns an empty string for a missing file or when both reads fail, which callers treat
        /// as "skip this file". It tries UTF-8 first and then retries with Encoding.Default.
        /// </summary>
        private string readFileSafe(string filePath)
        {
            if (!this.fileSystem.File.Exists(filePath))
                return string.Empty;
            try
            {
                return this.fileSystem.File.ReadAllText(filePath, Encoding.UTF8);
            }
            catch
            {
                try
                {
                    return this.fileSystem.File.ReadAllText(filePath, Encoding.Default);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Merges the DynamicContent section. If the main root has none, the whole input section is
        /// appended; otherwise the nested operation adds only entries whose key is new.
        /// </summary>
        private void mergeDynamicContent(XElement outputDoc, XElement inputDoc, string configId) => this.mergeElementByTagName(outputDoc, inputDoc, "DynamicContent", configId, (Action<XElement, XElement>)((outputDynamicContentElement, inputDynamicContentElement) =>
        {
            // The key is the id attribute's ToString(), i.e. the whole id="value" text rather than
            // just the value. Elements without an id all share the empty key and therefore count
            // as equal.
            LINQExtensions.KeyComparer<XElement, string> idComparer = new LINQExtensions.KeyComparer<XElement, string>((Func<XElement, string>)(q => q.Attribute((XName)"id")?.ToString() ?? string.Empty));
            this.mergeElementByTagName(outputDynamicContentElement, inputDynamicContentElement, "Exclude", configId, (Action<XElement, XElement>)((outputExclude, inputExclude) =>
            {
                // Exclude lists are merged by key: ContentStructure by id and ContentGroup by
                // name. Only input entries whose key is absent from the output Exclude are added,
                // and Except yields each key at most once.
                IEnumerable<XElement> excludedById = inputExclude.Elements((XName)"ContentStructure").Except<XElement>(outputExclude.Elements((XName)"ContentStructure"), (IEqualityComparer<XElement>)idComparer);
                outputExclude.Add((object)excludedById);
                LINQExtensions.KeyComparer<XElement, string> nameComparer = new LINQExtensions.KeyComparer<XElement, string>((Func<XElement, string>)(q => q.Attribute((XName)"name")?.ToString() ?? string.Empty));
                IEnumerable<XElement> excludedByName = inputExclude.Elements((XName)"ContentGroup").Except<XElement>(outputExclude.Elements((XName)"ContentGroup"), (IEqualityComparer<XElement>)nameComparer);
                outputExclude.Add((object)excludedByName);
            }));
            // Content whose id key already exists in the output is skipped, so the main template's
            // entry wins. For example, if the main has Content x and the input has x and y, only y
            // is appended.
            IEnumerable<XElement> content = inputDynamicContentElement.Elements((XName)"Content").Except<XElement>(outputDynamicContentElement.Elements((XName)"Content"), (IEqualityComparer<XElement>)idComparer);
            outputDynamicContentElement.Add((object)content);
        }));

        private void mergeElementByTagName(
          XElement outputDoc,
          XElement inputDoc,
          string tagName,
          string configId)
        {
            // The default operation appends every child of the input section with no duplicate
            // check.
            this.mergeElementByTagName(outputDoc, inputDoc, tagName, configId, (Action<XElement, XElement>)((outputElement, inputElement) => outputElement.Add((object)inputElement.Elements())));
        }

        private void mergeElementByTagName(
          XElement outputDoc,
          XElement inputDoc,
          string tagName,
          string configId,
          Action<XElement, XElement> specificMergeOperation)
        {
            XElement inputTagElement = inputDoc.Element((XName)tagName);
            // An input without this section changes nothing, not even the tagging below.
            if (inputTagElement == null)
                return;
            // Tags the input section's selected elements with this template's ConfigId before they
            // are moved, keeping any nonblank ToBeMerge already present.
            inputTagElement.Descendants(this.mergeAssemblyAttributes).Where<XElement>((Func<XElement, bool>)(q =>
            {
                XAttribute source = q.Attribute((XName)"ToBeMerge");
                return source == null || string.IsNullOrWhiteSpace(source.Value);
            })).SetAttribute("ToBeMerge", (object)configId);
            XElement outputElement = outputDoc.Element((XName)tagName);
            if (outputElement == null)
            {
                // If the main root lacks the section, the whole tagged input section becomes a new
                // child and specificMergeOperation is not used.
                outputDoc.Add((object)inputTagElement);
            }
            else
            {
                // With a null operation the output section is left unchanged, even though the
                // input section was already tagged.
                if (specificMergeOperation == null)
                    return;
                specificMergeOperation(outputElement, inputTagElement);
            }
        }
    }
}
