/*
 * Subclasses the Windows Forms HScrollBar, calling InitializeOpaque from its constructor.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class HScrollBar : System.Windows.Forms.HScrollBar
    {
        public HScrollBar()
        {
            InitializeOpaque();
        }
    }
}
