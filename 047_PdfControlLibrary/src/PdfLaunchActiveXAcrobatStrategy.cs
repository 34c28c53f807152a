/*
 * Runs each viewer operation through an IPdfViewer resolved lazily from the Unity container, and
 * reports every problem as false instead of throwing. PdfLaunchManager treats a false result as
 * the signal to move down to the next launch strategy. The viewer is created on first use,
 * replaced whenever it reports IsClosed, and released when the strategy is disposed.
 */
namespace PdfControlLibrary
{
    using Core.Lib.Interface;

    using Unity;

    public class PdfLaunchActiveXAcrobatStrategy : PdfLaunchStrategyBase
    {
        /// <summary>
        /// Used only to resolve a new IPdfViewer when the cached one is missing or closed.
        /// </summary>
        protected IUnityContainer container;

        protected ICustomLogger logger;

        protected IPdfViewer pdfViewer;

        public PdfLaunchActiveXAcrobatStrategy(ICustomLogger logger, IUnityContainer container)
        {
            this.logger = logger;
            this.container = container;
        }

        public override bool GoToAcrobatReaderPage(int pageNumber)
        {
            // Checked before every call, so a viewer the user has closed is replaced without the
            // caller noticing.
            if (!RefreshViewer())
            {
                return false;
            }
            try
            {
                // A negative page number counts as a failed call and is never passed to the
                // viewer.
                if (pageNumber < 0)
                {
                    return false;
                }

                return pdfViewer.GoToAcrobatReaderPage(pageNumber);
            }
            catch
            {
                return false;
            }
        }

        public override bool LoadFile(string fileName)
        {
            if (!RefreshViewer())
            {
                return false;
            }

            return pdfViewer.LoadFile(fileName);
        }

        public override bool LoadFile(string fileName, string destination)
        {
            if (!RefreshViewer())
            {
                return false;
            }

            return pdfViewer.LoadFile(fileName, destination);
        }

        public override bool OpenFileInAcrobatReader(string fileName)
        {
            return LoadFile(fileName);
        }

        public override bool OpenFileInAcrobatReaderAtPage(string fileName, int pageNumber)
        {
            // The page jump is tried only after the load succeeds; either failure returns false so
            // the manager can fall back to a lower strategy.
            if (!LoadFile(fileName))
            {
                return false;
            }

            if (!GoToAcrobatReaderPage(pageNumber))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reached from the base Dispose through Dispose(true), and from the finalizer with false;
        /// the viewer is released in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (pdfViewer != null)
            {                
                pdfViewer.Dispose();
                pdfViewer = null;
            }
            pdfViewer = null;
        }

        /// <summary>
        /// Ensure that a PDF viewer instance is available
        /// </summary>
        /// <returns></returns>
        private bool RefreshViewer()
        {            
            try
            {                
                // Example: a viewer whose IsClosed is true is disposed and then replaced by a new
                // instance from the container, while an open viewer is reused.
                if (pdfViewer == null || pdfViewer.IsClosed)
                {
                    if (pdfViewer != null)
                    {                        
                        pdfViewer.Dispose();
                    }
                    
                    pdfViewer = container.Resolve<IPdfViewer>();
                }
            }
            catch
            {
                // A failed resolve shows up as false rather than as an exception.
                return false;
            }

            if (pdfViewer == null)
            {
                return false;
            }

            return true;
        }
    }
}
