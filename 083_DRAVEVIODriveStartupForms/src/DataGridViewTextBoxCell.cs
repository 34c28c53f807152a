/*
 * Subclasses the Windows Forms DataGridViewTextBoxCell and runs InitializeOpaque for each new
 * instance.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewTextBoxCell : System.Windows.Forms.DataGridViewTextBoxCell
    {
        public DataGridViewTextBoxCell()
        {
            InitializeOpaque();
        }
    }
}
