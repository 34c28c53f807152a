using System;

namespace PdfControlLibrary
{
    /// <summary>
    /// Base Strategy class to provide different solutions according to the adobe reader installed version
    /// </summary>
    public abstract class PdfLaunchStrategyBase : IDisposable
    {        
        /// <summary>
        /// Guards Dispose so that the derived cleanup runs only once, even when Dispose is called
        /// again.
        /// </summary>
        protected bool ifDisposed;

        public abstract bool GoToAcrobatReaderPage(int pageNumber);

        public abstract bool LoadFile(string Filename);

        public abstract bool LoadFile(string Filename, string destination);

        /// <summary>
        /// Open the file with the default acrobat reader
        /// </summary>
        /// <param name="fileName">The file to open</param>
        /// <returns></returns>
        public abstract bool OpenFileInAcrobatReader(string fileName);

        /// <summary>
        /// Open the file with the default acrobat reader and navigate to a specific page
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public abstract bool OpenFileInAcrobatReaderAtPage(string fileName, int pageNumber);

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~PdfLaunchStrategyBase()
        {
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (ifDisposed)
            {
                return;
            }
            Dispose(true);
            ifDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing by default. Strategies that hold a viewer override it to release that
        /// viewer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
