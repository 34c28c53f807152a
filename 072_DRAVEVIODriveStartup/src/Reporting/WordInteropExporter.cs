/*
 * Drives Word through COM to convert a source document into another format. It can do a
 * fixed-format export (PDF by default) or save the document in a Word format. Each public
 * operation first calls InitializeWordApp, then Init opens the source into m_doc, the conversion
 * runs, and CloseDoc discards and releases the document on both success and failure paths. The
 * Word application is kept across calls and is only quit when Dispose runs DisposeApp. Errors from
 * Word are logged and returned as a false BooleanResult with a translated message instead of being
 * thrown.
 */
using DRAVEVIO.DriveStartup.Utils;
using System;
using Word = Microsoft.Office.Interop.Word;
using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Reporting
{
    public partial class WordInteropExporter : IDisposable
    {
        /// <summary>
        /// Receives each exception caught around the COM calls and also records when Word quits.
        /// </summary>
        private readonly IDSLoggerManager m_loggerManager;
        private Word.Application m_wordApp;
        private Word.ApplicationEvents4_Event m_applicationEvents4;
        private Word.Document m_doc;

        /// <summary>
        /// Set by TestIsWordAppInitialized and cleared by Dispose; Cleanup and DisposeApp only
        /// touch Word while it is true.
        /// </summary>
        private bool m_isInitialized;
        private bool m_disposedValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordInteropExporter(IDSLoggerManager loggerManager)
            : base()
        {
            m_loggerManager = loggerManager;
        }

        public bool IsInitialized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_isInitialized; }
        }

        /// <summary>
        /// The third argument false asks Word not to open the exported file. If the export fails,
        /// the document is still closed before the failure is returned, and the message names the
        /// destination path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BooleanResult ExportAs(string sourcePath, string destinationPath, Word.WdExportFormat format =Word.WdExportFormat.wdExportFormatPDF)
        {
            if (!InitializeWordApp())
            {
                return new BooleanResult(false, Translator.Translate("STR_REPORT_WORD_NOT_AVAILABLE_FOR_EXPORT"));
            }

            if (!Init(sourcePath))
            {
                return new BooleanResult(false, string.Format(Translator.Translate("STR_REPORT_FAILED_TO_VERIFY_MS_SERVICES"), sourcePath));
            }

            try
            {
                m_doc.ExportAsFixedFormat(
                    destinationPath,
                    format,
                    false);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                CloseDoc();
                return new BooleanResult(false, string.Format(Translator.Translate("STR_REPORT_FAILED_EXPORT_TO_POSTSCRIPT"), destinationPath));
            }

            CloseDoc();
            // The bool converts implicitly to a successful BooleanResult.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BooleanResult SaveAs(string sourcePath, string destinationPath, Word.WdSaveFormat format = Word.WdSaveFormat.wdFormatDocumentDefault)
        {
            if (!InitializeWordApp())
            {
                return new BooleanResult(false, Translator.Translate("STR_REPORT_WORD_NOT_AVAILABLE_FOR_SAVE"));
            }

            if (!Init(sourcePath))
            {
                return new BooleanResult(false, string.Format(Translator.Translate("STR_REPORT_FAILED_TO_VERIFY_MS_SERVICES"), sourcePath));
            }

            try
            {
                // The enum is boxed because SaveAs2 takes the file format as an object parameter.
                m_doc.SaveAs2(destinationPath, (object)format);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                CloseDoc();
                return new BooleanResult(false, string.Format(Translator.Translate("STR_REPORT_FAILED_EXPORT_AS_DOCX"), destinationPath));
            }

            CloseDoc();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual Word.Application CreateInstance()
        {
            return new Word.Application();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWordApplicationQuit()
        {
            m_loggerManager.LogInformation("Word App is Quit");
            // Once Word has quit, the references it owned are dropped here.
            Cleanup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cleanup()
        {
            DetachAppEvents();
            if (IsInitialized)
            {
                InteropUtils.ReleaseCom(m_doc);
                m_wordApp = null;
            }
        }

        /// <summary>
        /// Quit is only attempted when Word was found initialized. If Quit throws, the error is
        /// logged and Cleanup still runs, so the references are released either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeApp()
        {
            try
            {
                if (IsInitialized)
                {
                    DetachAppEvents();

                    // Closing word app and all open documents.
                    m_wordApp.Quit
                    (
                        Word.WdSaveOptions.wdDoNotSaveChanges,
                        OriginalFormat: Type.Missing,
                        RoutingSlip: Type.Missing
                    );
                }
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
            }
            
            Cleanup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseDoc()
        {
            try
            {
                // Lets Init and the failure paths call this even when no document is open.
                if (this.m_doc == null)
                {
                    return;
                }

                // Discarding changes, freeing word doc.
                m_doc.Close(
                        Word.WdSaveOptions.wdDoNotSaveChanges,
                        Word.WdOriginalFormat.wdOriginalDocumentFormat,
                        false
                    );
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
            }
            finally
            {
                // Runs even when Close throws, so the reference is released and nulled and the
                // next Init starts with no document held.
                InteropUtils.ReleaseCom(m_doc);
                m_doc = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Init(string sourcePath)
        {
            // Releases any document left from an earlier call before opening the new source.
            CloseDoc();

            try
            {
                m_doc = m_wordApp.Documents.Open(sourcePath);
            } 
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                CloseDoc();
            }

            // If Open threw, m_doc is still null from the CloseDoc above, so the result is false.
            return m_doc != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TestIsWordAppInitialized()
        {
            try
            {
                // Reading Documents is a call into Word, and any exception it raises leaves the
                // exporter marked as not initialized.
                m_isInitialized = m_wordApp != null
                    && m_wordApp.Documents != null;
            }
            catch
            {
                m_isInitialized = false;
            }
        }

        #region [IDisposable impl.]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Makes every Dispose call after the first do nothing.
            if (!m_disposedValue)
            {
                DisposeApp();
                // Cleared only after DisposeApp, which needs it still true to quit Word and drop
                // the references.
                m_isInitialized = false;

                m_disposedValue = true;
            }
        }
        #endregion
    }
}
