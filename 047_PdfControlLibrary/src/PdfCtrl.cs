using Core.Lib.Interface;
using System;

namespace PdfControlLibrary
{
    using System.Windows.Forms;

    /// <summary>
    /// The pdf ctrl.
    /// </summary>
    public partial class PdfCtrl : UserControl
    {
        /// <summary>
        /// Set only once InitializeComponent completes without throwing; Goto,
        /// GoToAcrobatReaderPage and LoadFile throw while it is false.
        /// </summary>
        protected bool ifInitialized = false;
        /// <summary>
        /// Contains an instance of ICustomLogger.
        /// </summary>
        protected ICustomLogger logger;

        public PdfCtrl(ICustomLogger logger)
        {
            this.logger = logger;
            // Creating the embedded reader control can throw when the ActiveX control is
            // unavailable. The failure is only logged and construction still completes, so each
            // public method checks ifInitialized before using axAcroPDF1.
            try
            {
                this.InitializeComponent();
                ifInitialized = true;
            }
            catch
            {
                logger.Error("Error while instantiating AxAdobePDFLib");
            }
        }

        /// <summary>
        /// The go to.
        /// </summary>
        /// <param name="destination">
        /// The destination.
        /// </param>
        public void Goto(string destination)
        {
            if (!ifInitialized)
            {
                throw new Exception("PdfCtrl was not properly initialized");
            }
            this.axAcroPDF1.setNamedDest(destination);
        }

        /// <summary>
        /// Navigates to the given page.
        /// </summary>
        /// <param name="pageNumber">
        /// The page number.
        /// </param>
        public void GoToAcrobatReaderPage(int pageNumber)
        {
            if (!ifInitialized)
            {
                throw new Exception("PdfCtrl was not properly initialized");
            }
            this.axAcroPDF1.setCurrentPage(pageNumber);
        }

        /// <summary>
        /// The load file.
        /// </summary>
        /// <param name="Filename">
        /// The filename.
        /// </param>
        public void LoadFile(string Filename)
        {
            if (!ifInitialized)
            {
                throw new Exception("PdfCtrl was not properly initialized");
            }
            this.axAcroPDF1.LoadFile(Filename);
        }

        /// <summary>
        /// The pdf ctrl_ resize.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PdfCtrl_Resize(object sender, EventArgs e)
        {
            // Keeps the embedded reader filling the whole control whenever the control is resized.
            this.axAcroPDF1.Width = Width;
            this.axAcroPDF1.Height = Height;
        }
    }
}
