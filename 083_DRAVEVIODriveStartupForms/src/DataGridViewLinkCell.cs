/*
 * Subclasses the Windows Forms DataGridViewLinkCell, with InitializeOpaque called from its
 * constructor.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewLinkCell : System.Windows.Forms.DataGridViewLinkCell
    {
        public DataGridViewLinkCell()
        {
            InitializeOpaque();
        }
    }
}
