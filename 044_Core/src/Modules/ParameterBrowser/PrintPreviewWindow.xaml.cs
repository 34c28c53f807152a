/*
 * Backs a window that previews a printable document by handing it to the Previewer control
 * declared in the XAML.
 */
using System.Windows;
using System.Windows.Documents;

namespace Core.Modules.ParameterBrowser
{
    /// <summary>
    /// Interaction logic for PrintPreviewWindow.xaml
    /// </summary>
    public partial class PrintPreviewWindow : Window
    {
        public PrintPreviewWindow()
        {
            // This must run before Document is read or set, because it creates Previewer.
            this.InitializeComponent();
        }

        public IDocumentPaginatorSource Document
        {
            get { return (IDocumentPaginatorSource)Previewer.Document; }
            set { Previewer.Document = value; }
        }
    }
}
