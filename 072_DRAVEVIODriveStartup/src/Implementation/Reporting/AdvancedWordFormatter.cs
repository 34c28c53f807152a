/*
 * Builds a Word report in stages. First the base formatter's Format runs. Then the report XML is
 * transformed by an XSLT stylesheet into WordprocessingML, the template is copied to the temporary
 * report path if it exists, and the transformed body replaces the template's body while keeping
 * the template's first image-holding element. Word interop then saves the temporary file to the
 * final report path, retrying once, and the final package's main relationships part is rewritten
 * so that file links into the temp folder become relative. The steps must run in this order
 * because each one reads the file the previous one wrote. Failures inside a step are logged and
 * become AbortReportGenerationException, which Format catches and logs as a warning.
 */
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// Advanced features of Word report generation
    /// </summary>
    internal class AdvancedWordFormatter : BaseWordFormatter
    {
        #region Constants

        /// <summary>
        /// The second
        /// </summary>
        protected const int second = 1000;
        #endregion Constants

        #region Variables

        /// <summary>
        /// The XSLT file path
        /// </summary>
        protected readonly string m_xsltFilePath;

        /// <summary>
        /// The word document template file
        /// </summary>
        protected string m_wordDocumentTemplateFile;
        #endregion Variables

        public AdvancedWordFormatter(IWizardMessageLogger messageLogger, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, ReportDefinition reportDefinition, IFileUtils fileUtils, string transformationFile, string wordDocumentTemplateFile, IUIService uiService, IDSLoggerManager loggerManager)
            : base(messageLogger, configpkgLanguageService, applicationLanguageService, reportDefinition, fileUtils, uiService, loggerManager)
        {
            // FormatInternal uses the transformation file as the XSLT stylesheet, and uses the
            // template only if it exists when formatting runs.
            m_xsltFilePath = transformationFile;
            m_wordDocumentTemplateFile = wordDocumentTemplateFile;
        }

        #region IReportFormatter

        /// <summary>
        /// Formats the specified input data.
        /// </summary>
        /// <param name="data">The input data.</param>
        public override void Format(FormatterInputData data)
        {
            // Only the abort exception is caught here, so other exceptions reach the caller, such
            // as the IOException thrown while waiting on a locked file.
            try
            {
                base.Format(data);
                FormatInternal();
            }
            catch (AbortReportGenerationException)
            {
                m_loggerManager.LogWarning(Constants.GenerateReportTerminatedMessage);
            }
        }
        #endregion IReportFormatter


        /// <summary>
        /// Converts the absolute hyper link to relative.
        /// </summary>
        /// <param name="hyperlink">The hyperlink.</param>
        /// <param name="reportFolder">The report folder.></param>
        /// <remarks>
        /// Converts the absulute file:// path to report folder.
        /// linked text documents are opened by WORD with file:// uri scheme, which lead to major security vunerabilities.
        /// So, we are intercepting the url and replacing absolute path with relative path in the report. 
        /// </remarks>
        protected string ConvertAbsoluteHyperLink2Relative(string hyperlink, string reportFolder)
        {
            // The folder's separators are rewritten with the replacement constants before the
            // folder is inserted into each pattern, so they match the separators used in link
            // targets.
            string sanitizedFolder = reportFolder.Replace(Constants.PathSeparator, Constants.PathSeparatorReplacement).Replace(Constants.AltPathSeparator, Constants.UriPathSeparator);

            // The pattern with three slashes after file: is tried first, and the two-slash form is
            // the fallback, the same two cases FetchHyperlinkRelationships filters on.
            Regex absoluteFileRegex = new Regex(String.Format(Constants.AbsoluteFileRegxPattern, sanitizedFolder).Replace(Constants.UriPathSeparator, Constants.UriPathSeparatorReplacement));
            Regex nonSlashAbsoluteFileRegex = new Regex(String.Format(Constants.NonSlashAbsoluteFileRegxPattern, sanitizedFolder).Replace(Constants.UriPathSeparator, Constants.UriPathSeparatorReplacement));
            Match match = absoluteFileRegex.Match(hyperlink);
            if (match.Success == false)
            {
                match = nonSlashAbsoluteFileRegex.Match(hyperlink);
            }

            if (match.Success == true)
            {
                // On a match only the named relative-path group is returned, so the folder prefix
                // is dropped; a link that matches neither pattern is returned unchanged.
                return match.Groups[Constants.RelativePathGroupName].Value;
            }

            return hyperlink;
        }

        /// <summary>
        /// Converts the absolute hyperlinks to relative.
        /// </summary>
        /// <param name="reportFilePath">The report file path.</param>
        protected void ConvertAbsoluteHyperlinks2Relative(string reportFilePath)
        {
            // Returns without changes when the temporary report file does not exist.
            if (!m_fileUtils.FileSystem.File.Exists(m_reportTempFilePath))
            {
                return;
            }

            // This call sits before the try block, so an IOException for a file that stays locked
            // is not turned into an abort.
            WaitUntilFileIsLocked(reportFilePath);
            m_loggerManager.LogInformation(Constants.ConvertingToRelativePathMessage);

            try
            {
                // fetch doc xml from docx and convert hyperlinks to relative paths
                using (var docxFile = new Ionic.Zip.ZipFile(reportFilePath))
                {
                    XDocument xDoc;
                    // Only the main document's relationships part is read and rewritten;
                    // relationships stored in other package parts are left as they are.
                    var docXmlEntry = docxFile["word/_rels/document.xml.rels"];
                    if (docXmlEntry == null)
                    {
                        m_loggerManager.LogWarning(Constants.FailedToOpenTheResultantReport);
                        return;
                    }

                    // The relationships part holds one Relationship element per link, with the
                    // link address in its Target attribute.
                    xDoc = XDocument.Load(docXmlEntry.OpenReader());
                    
                    // Both the filter and the rewrite use the temp path, so only targets that
                    // point into the temp folder are changed.
                    FetchHyperlinkRelationships(xDoc, m_fileUtils.GetTempPath()).ForEach(c =>
                    {
                        c.Attribute(XName.Get(Constants.TargetAttribute)).SetValue(ConvertAbsoluteHyperLink2Relative(c.Attribute(XName.Get(Constants.TargetAttribute)).Value, m_fileUtils.GetTempPath()));
                    });

                    // update entry
                    docxFile.UpdateEntry("word/_rels/document.xml.rels", xDoc.ToString(SaveOptions.DisableFormatting));
                    xDoc = null;

                    // Save writes the updated entry back into the same .docx, and the file is
                    // released when the zip is disposed.
                    docxFile.Save();
                }

                m_loggerManager.LogInformation(Constants.ConvertingToRelativePathSuccessMessage);

            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, Constants.ConvertToRelativeError);
                // Any failure while reading or saving the package is logged and becomes an abort,
                // which Format reports as a terminated generation.
                throw new AbortReportGenerationException();
            }
        }

        /// <summary>
        /// Fetches the hyperlink relationships.
        /// </summary>
        /// <param name="doc">The reportwordxml XDocument.</param>
        /// <param name="reportFolder">The report folder.</param>
        /// <returns></returns>
        protected List<XElement> FetchHyperlinkRelationships(XDocument doc, String reportFolder)
        {
            var lastFolder = reportFolder.Replace(Constants.PathSeparator, Constants.PathSeparatorReplacement).Replace(Constants.AltPathSeparator, Constants.UriPathSeparator);
            var descendants = doc.Root.Descendants();
            Regex hyperlinkRegex = new Regex(Constants.HyperlinkRegxPattern);
            
            // file:///report_folder_path/chapter_name
            var absoluteFileRegex1 = new Regex(string.Format(Constants.AbsoluteFileRegxPattern, lastFolder).Replace(Constants.UriPathSeparator, Constants.UriPathSeparatorReplacement));

            // file://report_folder_path/chapter_name
            var absoluteFileRegex2 = new Regex(string.Format(Constants.NonSlashAbsoluteFileRegxPattern, lastFolder).Replace(Constants.UriPathSeparator, Constants.UriPathSeparatorReplacement));
            // An element is kept only when its type equals the hyperlink relationship type, its
            // hyperlink attribute matches the hyperlink pattern, and its target matches one of the
            // two folder patterns; a missing attribute is tested as empty text rather than
            // throwing.
            return descendants.Where(q => String.Equals(q.Attribute(XName.Get(Constants.TypeAttribute))?.Value, Constants.RelationshipHyperlink) &&
                                          hyperlinkRegex.IsMatch(q.Attribute(XName.Get(Constants.HyperlinkAttribute))?.Value ?? string.Empty) &&
                                          (absoluteFileRegex1.IsMatch(q.Attribute(XName.Get(Constants.TargetAttribute))?.Value ?? string.Empty) ||
                                           absoluteFileRegex2.IsMatch(q.Attribute(XName.Get(Constants.TargetAttribute))?.Value ?? string.Empty))
                                    ).ToList();
        }

        /// <summary>
        /// Formats the internal.
        /// </summary>
        protected void FormatInternal()
        {
            // Writes the transformed WordprocessingML to the open XML temp path, which
            // GenerateDocx later loads as the new document.
            TransformXstl(m_xmlFilePath, m_xsltFilePath, m_openXmlTempFilePath, GetTransformParams());

            // GenerateDocx opens whatever file is at the temporary report path; if no template was
            // copied and no file is there, Open throws and the step aborts.
            if (m_fileUtils.FileSystem.File.Exists(m_wordDocumentTemplateFile))
            {
                m_fileUtils.FileSystem.File.Copy(m_wordDocumentTemplateFile, m_reportTempFilePath);
            }

            // GenerateDocx edits the temp copy, SaveAsDocx writes the final report from it, and
            // only then are the links in the final file made relative.
            GenerateDocx();
            SaveAsDocx(m_reportTempFilePath, m_reportFilePath);
            ConvertAbsoluteHyperlinks2Relative(m_reportFilePath);
        }
        /// <summary>
        /// Generates the Docx.
        /// </summary>
        protected void GenerateDocx()
        {
            OpenXmlElement path;
            try
            {
                m_loggerManager.LogInformation(Constants.GenerateWordReport);
                using (var wordDocument = WordprocessingDocument.Open(m_reportTempFilePath, true))
                {
                    var docPart = wordDocument.MainDocumentPart;
                    var doc = XDocument.Load(m_openXmlTempFilePath);
                    // The parent of the first image element is cloned before the document is
                    // replaced, because the new Document discards the template body; if the
                    // template has no such element, FirstOrDefault yields null, Clone throws, and
                    // the catch turns this into an abort.
                    path = (OpenXmlElement)docPart.Document.Body.Descendants().Where(e => e.LocalName == Constants.imageString).Select(e => e.Parent).FirstOrDefault().Clone();
                    docPart.Document = new Document(doc.Root.ToString());
                    // The cloned element is appended after the transformed content, so it ends up
                    // last in the new body.
                    docPart.Document.Body.AppendChild(path);

                    // Links, attachment relationships and plot images are added while the package
                    // is still open for writing.
                    AddHyperLinks(docPart, wordDocument);
                    AddAttachmentRelationships(docPart, wordDocument);
                    LoadPlotImages(docPart);

                    wordDocument.Close();
                }
                m_loggerManager.LogInformation(Constants.GenerateWordReportComplete);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, Constants.GenerateWordReportError);
                throw new AbortReportGenerationException();
            }
        }
        /// <summary>
        /// Waits the until file is locked.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <exception cref="IOException"></exception>
        protected void WaitUntilFileIsLocked(String path)
        {
            bool isLocked = false;
            FileInfo fileInfo = new FileInfo(path);

            // A missing file returns at once and is treated as not locked.
            if (!fileInfo.Exists)
            {
                return;
            }

            // The check comes before each one-second sleep, so checks at 0 through 10000 ms pass,
            // and the twelfth check, at 11000 ms, exceeds the limit and throws after about eleven
            // seconds of sleeping.
            int waitTimeMs = 10000;
            int waitedTimeMs = 0;

            while (m_fileUtils.IsFileLocked(fileInfo))
            {
                // The waiting message is logged only on the first locked check.
                if (!isLocked)
                {
                    m_loggerManager.LogInformation(Constants.WaitingForLockedReportMessage);
                    isLocked = true;
                }

                if (waitedTimeMs > waitTimeMs)
                {
                    m_loggerManager.LogWarning(Constants.convertToRelativeLockedReportMessage);
                    throw new IOException(string.Format(Constants.LockedReportErrorFormat, path));
                }

                // second is in milliseconds and serves both as the counter step and as the sleep
                // length.
                waitedTimeMs += second;
                Thread.Sleep(second);
            }
        }

        /// <summary>
        /// Saves as docx.
        /// </summary>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="targetFilePath">The target file path.</param>
        private void SaveAsDocx(string sourceFilePath, string targetFilePath)
        {
            // When the temp report is missing, nothing is saved and no error is reported.
            if (!m_fileUtils.FileSystem.File.Exists(sourceFilePath))
            {
                return;
            }

            WaitUntilFileIsLocked(sourceFilePath);

            try
            {
                m_loggerManager.LogInformation("Word Interop - SaveAsDocx start");
                BooleanResult r = true;
                // Each attempt uses a new exporter that is disposed right after SaveAs, and a
                // failed result leads to exactly one more attempt with a fresh instance.
                using (WordInteropExporter e = new WordInteropExporter(m_loggerManager))
                    r = e.SaveAs(sourceFilePath, targetFilePath, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault);
                if (!(bool)r)
                {
                    using (WordInteropExporter e = new WordInteropExporter(m_loggerManager))
                        r = e.SaveAs(sourceFilePath, targetFilePath, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault);
                }

                // After a second failure the description is shown to the user, but no exception is
                // raised, so FormatInternal still goes on to the hyperlink step.
                if (!(bool)r)
                {
                    m_uiService.ShowError(r.Description);
                }

                m_loggerManager.LogInformation("Word Interop - SaveAsDocx end");
            }
            catch (Exception ex)
            {
                // Exceptions thrown from the interop export are logged and become an abort, which
                // Format catches and logs.
                m_loggerManager.LogError(ex, "Failed to generate the Resultant Word Document");
                throw new AbortReportGenerationException();
            }
        }
    }
}
