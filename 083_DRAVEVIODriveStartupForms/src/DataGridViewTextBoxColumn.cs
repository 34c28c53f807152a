/*
 * Subclasses the Windows Forms DataGridViewTextBoxColumn; every instance runs InitializeOpaque
 * when constructed.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewTextBoxColumn : System.Windows.Forms.DataGridViewTextBoxColumn
    {
        public DataGridViewTextBoxColumn()
        {
            InitializeOpaque();
        }
    }
}
