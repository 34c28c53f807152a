using System;
using System.IO;
using Core.Common;
using PdfControlLibrary;

namespace Core.Utils
{
    /// <summary>
    /// Opens manuals through the PDF launch manager: a file the caller names, a file beside the
    /// program, or a drive's manual in the manuals folder at a named destination.
    /// </summary>
    public class PDFManual : IPdfManual
    {
        private readonly IPdfLaunchManager launchManager;

        public PDFManual(IPdfLaunchManager launchManager)
        {
            this.launchManager = launchManager;
        }

        public void Open(string driveNameAndVersion, string language, string nameDestination)
        {
            launchManager.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ManualsConsts.ManualsFolderName, language, driveNameAndVersion + ".pdf"), nameDestination);
        }

        public void OpenUserManual(string pdfManualFile)
        {
            launchManager.LoadFile(pdfManualFile, null);
        }

        public void OpenAppDirPdfFile(string pdfFileName)
        {
            OpenUserManual(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pdfFileName));
        }
    }
}
