/*
 * Subclasses the Windows Forms DataGridViewLinkColumn and runs InitializeOpaque whenever one is
 * constructed.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewLinkColumn : System.Windows.Forms.DataGridViewLinkColumn
    {
        public DataGridViewLinkColumn()
        {
            InitializeOpaque();
        }
    }
}
