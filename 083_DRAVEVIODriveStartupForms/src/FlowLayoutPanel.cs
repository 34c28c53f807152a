/*
 * Subclasses the Windows Forms FlowLayoutPanel and runs InitializeOpaque when constructed.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class FlowLayoutPanel : System.Windows.Forms.FlowLayoutPanel
    {
        public FlowLayoutPanel()
        {
            InitializeOpaque();
        }
    }
}
