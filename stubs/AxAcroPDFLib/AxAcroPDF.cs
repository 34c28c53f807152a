// Stand-in for AxAcroPDFLib.AxAcroPDF (the ActiveX PDF reader control): a plain empty control. No
// reader is installed here, so it loads no file (LoadFile answers false) and navigation does nothing.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public bool LoadFile(string fileName) => false;

        public void setNamedDest(string namedDest)
        {
        }

        public void setCurrentPage(int n)
        {
        }
    }
}
