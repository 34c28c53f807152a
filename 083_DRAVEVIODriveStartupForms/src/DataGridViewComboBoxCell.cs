/*
 * Subclasses the Windows Forms DataGridViewComboBoxCell so every new instance runs
 * InitializeOpaque.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewComboBoxCell : System.Windows.Forms.DataGridViewComboBoxCell
    {
        public DataGridViewComboBoxCell()
        {
            InitializeOpaque();
        }
    }
}
