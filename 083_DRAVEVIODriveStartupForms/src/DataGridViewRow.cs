/*
 * Subclasses the Windows Forms DataGridViewRow, running InitializeOpaque on construction.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewRow : System.Windows.Forms.DataGridViewRow
    {
        public DataGridViewRow()
        {
            InitializeOpaque();
        }
    }
}
