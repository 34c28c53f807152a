using System.Diagnostics;

namespace PdfControlLibrary
{
    using System.IO;

    using Core.Lib.Interface;

    /// <summary>
    /// Last strategy in the cascade: it hands the file to whichever application Windows associates
    /// with it. Named destinations and page numbers cannot be passed this way, so navigation calls
    /// report success without doing anything.
    /// </summary>
    public class PdfLaunchRunShellCommandStrategy : PdfLaunchStrategyBase
    {
        protected ICustomLogger logger;

        public PdfLaunchRunShellCommandStrategy(ICustomLogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// It is not possible to call GoTo with the ShellComand launch strategy;
        /// Therefore, calling GetToAcrobatReaderPage will always succeed and do nothing in this strategy
        /// </summary>
        /// <param name="pageNumber">The target page number (ignored)</param>
        /// <returns>Always return true</returns>
        public override bool GoToAcrobatReaderPage(int pageNumber)
        {
            // Returning true keeps the manager from downgrading past this last strategy to
            // Unknown.
            return true;
        }

        ///<summary>
        /// Open the file passed as an argument in the default application only.
        /// Calling LoadFile has the same behavior than employing OpenFileInAcrobatReader within the ShellCommand strategy
        /// </summary>
        /// <param name="fileName">The selected file</param>    
        public override bool LoadFile(string fileName)
        {
            return OpenFileInAcrobatReader(fileName);
        }

        /// <summary>
        /// It is not possible to call GoTo With the shell strategy
        /// Therefore, the second parameter will be ignored and and this will have the same behavior than LoadFile(string fileName)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public override bool LoadFile(string fileName, string destination)
        {
            return LoadFile(fileName);
        }

        /// <summary>
        /// Open the file passed as an argument in the default application only
        /// </summary>
        /// <param name="fileName">The selected file</param>    
        /// <returns></returns>
        public override bool OpenFileInAcrobatReader(string fileName)
        {
            try
            {
                OpenFileWithArguments(fileName);
                return true;
            }
            catch
            {
                // Failure here is the last one possible, and the manager then shows the
                // install-reader message.
                return false;
            }
        }

        /// <summary>
        /// Open the file passed as an argument in the default application only
        /// </summary>
        /// <param name="fileName">The selected file</param>
        /// <param name="pageNumber">The Destination Id (ignored)</param>
        /// <returns></returns>
        public override bool OpenFileInAcrobatReaderAtPage(string fileName, int pageNumber)
        {
            return OpenFileInAcrobatReader(fileName);
        }

        /// <summary>
        /// Open the file passed as an argument in the preferred PDF reader by the user
        /// </summary>
        /// <param name="filePath"></param>
        private void OpenFileWithArguments(string filePath)
        {
            var dir = Path.GetDirectoryName(filePath);
            // UseShellExecute lets Windows choose the viewer registered for the file's extension.
            // The working directory is the folder holding the PDF.
            var psi = new ProcessStartInfo
                          {
                              WorkingDirectory = dir,
                              FileName = filePath,
                              UseShellExecute = true
                          };
            Process.Start(psi);
        }
    }
}
