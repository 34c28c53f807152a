/*
 * Shows PDF documents in a WPF window that hosts a Windows Forms PdfCtrl through the host element,
 * which receives the control only once it has loaded. IsClosed is the shared state: once it is
 * set, every load and navigation method returns false without touching the control. Closing the
 * window and calling Dispose both end in Dispose, and the flag keeps Close from running twice.
 */
using Core.Lib.Interface;
using PdfControlLibrary;
using System;
using System.Windows;
using System.Windows.Forms.Integration;

namespace Core.Utils
{
    /// <summary>
    /// Logica di interazione per PdfViewer.xaml
    /// </summary>
    public partial class PdfViewer : Window, IDisposable, IPdfViewer
    {
        /// <summary>
        /// component del pdf viewer
        /// </summary>
        protected PdfCtrl ctrl;
        protected ICustomLogger logger;

        /// <summary>
        /// costruttore
        /// </summary>
        public PdfViewer(ICustomLogger logger)
        {
            InitializeComponent();
            ctrl = new PdfCtrl(logger);
            this.logger = logger;
            // Fills the work area's height at half its width, centred horizontally. For a
            // 1920-pixel-wide work area the window is 960 wide with Left at 480.
            Top = 0;
            Height = SystemParameters.WorkArea.Height;
            Width = SystemParameters.WorkArea.Width / 2;
            Left = SystemParameters.WorkArea.Width / 4;
        }

        public bool IsClosed { get; set; } = false;

        public void Dispose()
        {
            if (ctrl != null)
            {
                ctrl.Dispose();
                ctrl = null;
            }
            if (host != null)
                host.Child = null;
            // Called directly, Close raises Closed, whose handler calls Dispose again; by then
            // ctrl is null and IsClosed is set, so that second pass only clears host.Child.
            if (!IsClosed)
            {
                Close();
            }
            IsClosed = true;
        }

        public bool Goto(string destination)
        {
            if (IsClosed)
                return false;

            try
            {
                ctrl.Goto(destination);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Funzione Goto
        /// </summary>
        /// <param name="pageNumber">pagina a acui andare</param>
        /// <returns></returns>
        public bool GoToAcrobatReaderPage(int pageNumber)
        {
            if (IsClosed)
                return false;

            try
            {
                ctrl.GoToAcrobatReaderPage(pageNumber);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Funzione di load file
        /// </summary>
        /// <param name="Filename"></param>
        /// <returns></returns>
        public bool LoadFile(string Filename)
        {
            if (IsClosed)
                return false;

            try
            {
                // The title is the path from the first case-insensitive "doc" onward, so
                // C:\Docs\a.pdf gives Docs\a.pdf. Without such text IndexOf gives -1, Substring
                // throws, and the catch below disposes the window.
                var DocName = Filename.Substring(Filename.ToLowerInvariant().IndexOf("doc"));
                Title = DocName;
                ctrl.LoadFile(Filename);
                Show();
            }
            catch
            {
                // Any failure disposes the viewer, so later calls on this instance return false.
                if (!IsClosed)
                    Dispose();
                return false;
            }

            return true;
        }

        /// <summary>
        /// funzione di load file con destinazione pagina
        /// </summary>
        /// <param name="Filename"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public bool LoadFile(string Filename, string destination)
        {
            if (IsClosed)
                return false;

            if (!LoadFile(Filename))
                return false;

            // If navigation fails, the document stays loaded and shown, yet false is returned.
            if (!Goto(destination))
                return false;

            return true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsClosed = true;
            Dispose();
        }

        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            host.Child = ctrl;
        }
    }
}
