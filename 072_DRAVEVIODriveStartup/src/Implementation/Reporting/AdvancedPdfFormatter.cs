/*
 * Produces a PDF report by first letting the Word formatter build a temporary .docx, then
 * converting that file to PDF through Word interop and moving the result to the requested output
 * file. InitPaths redirects the Word output to the temporary .docx and records the temporary and
 * final PDF paths, which Format and GeneratePDF then use. Dispose removes the temporary files.
 */
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Office.Interop.Word;
using System;
using System.IO;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    internal class AdvancedPdfFormatter : AdvancedWordFormatter
    {
        protected string m_reportPdfFilePath;

        protected string m_reportTempDocxFilePath;

        protected string m_reportTempPdfFilePath;

        /// <summary>
        /// All arguments are passed unchanged to the Word formatter; no PDF state is set until
        /// InitPaths runs.
        /// </summary>
        public AdvancedPdfFormatter(IWizardMessageLogger messageLogger, IConfigpkgLanguageService configpkgLanguageService, IApplicationLanguageService applicationLanguageService, ReportDefinition reportDefinition, IFileUtils fileUtils, string transformationFile, string wordDocumentTemplateFile, IUIService uiService, IDSLoggerManager loggerManager)
            : base(messageLogger, configpkgLanguageService, applicationLanguageService, reportDefinition, fileUtils, transformationFile, wordDocumentTemplateFile, uiService, loggerManager)
        {
        }

        /// <summary>
        /// The finalizer reuses Dispose, so the temporary files are also removed when an instance
        /// is collected without being disposed.
        /// </summary>
        ~AdvancedPdfFormatter()
        {
            Dispose();
        }

        public override void Format(FormatterInputData data)
        {
            try
            {
                base.Format(data);
                m_loggerManager.LogInformation("Generating PDF report from Word report");
                // A missing .docx means the Word stage produced nothing, so the conversion is
                // skipped and no PDF is written.
                if (!m_fileUtils.FileSystem.File.Exists(m_reportTempDocxFilePath))
                {
                    m_loggerManager.LogWarning("Temporary Word report does not exist: report generation probably failed.");
                    return;
                }
                GeneratePDF(m_reportTempDocxFilePath, m_reportTempPdfFilePath);
                // The move happens only when the conversion actually created the temporary PDF; a
                // failed export leaves the final output untouched.
                if (m_fileUtils.FileSystem.File.Exists(m_reportTempPdfFilePath))
                {
                    m_fileUtils.FileSystem.File.Move(m_reportTempPdfFilePath, m_reportPdfFilePath);
                }
            }
            catch (AbortReportGenerationException)
            {
                m_loggerManager.LogWarning("Report generation aborted.");
            }
        }

        protected void GeneratePDF(string wordDocumentFilePath, string pdfOutputPath)
        {
            if (!m_fileUtils.FileSystem.File.Exists(wordDocumentFilePath))
            {
                return;
            }
            WaitUntilFileIsLocked(wordDocumentFilePath);
            try
            {
                m_loggerManager.LogInformation("Converting docx to pdf in worker thread");
                Model.BooleanResult result = true;
                // Each attempt uses a new exporter inside using, so the first exporter is disposed
                // before the second attempt starts.
                using (WordInteropExporter wordInteropExporter = new WordInteropExporter(m_loggerManager))
                {
                    result = wordInteropExporter.ExportAs(wordDocumentFilePath, pdfOutputPath, WdExportFormat.wdExportFormatPDF);
                }
                // A failed first export is retried exactly once; only a second failure shows its
                // description to the user.
                if (!result)
                {
                    using (WordInteropExporter retryExporter = new WordInteropExporter(m_loggerManager))
                    {
                        result = retryExporter.ExportAs(wordDocumentFilePath, pdfOutputPath, WdExportFormat.wdExportFormatPDF);
                    }
                }
                if (!result)
                {
                    m_uiService.ShowError(result.Description);
                }
                m_loggerManager.LogInformation("Pdf report generation finished in worker thread");
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e, "PDF Report generation failed in worker thread");
                throw new AbortReportGenerationException();
            }
        }

        protected override void InitPaths(FormatterInputData data)
        {
            m_reportTempDocxFilePath = Path.Combine(Path.GetDirectoryName(m_reportFilePath), Path.GetFileNameWithoutExtension(m_reportTempFilePath) + ".docx");
            m_reportTempPdfFilePath = Path.Combine(Path.GetDirectoryName(m_reportFilePath), Path.GetFileNameWithoutExtension(m_reportTempFilePath) + ".pdf");
            m_reportPdfFilePath = data.OutputFile;
            // The base paths are set up first, and only then is m_reportFilePath overwritten.
            // Doing it in this order keeps the base from replacing the redirect, so the Word stage
            // targets the temporary .docx.
            base.InitPaths(data);
            m_reportFilePath = m_reportTempDocxFilePath;
        }

        public override void Dispose()
        {
            base.Dispose();
            m_fileUtils.TryDeleteFile(m_reportTempDocxFilePath);
            m_fileUtils.TryDeleteFile(m_reportTempFilePath);
            m_fileUtils.TryDeleteFile(m_reportTempPdfFilePath);
        }
    }
}
