// Stands in for AxAcroPDFLib, the ActiveX wrapper of the PDF reader's browser control, with the members
// PdfControlLibrary calls. No reader control is hosted here: a plain control that opens no document.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        public bool LoadFile(string fileName) => false;

        public void setNamedDest(string nameDest) { }

        public void setCurrentPage(int n) { }
    }
}
