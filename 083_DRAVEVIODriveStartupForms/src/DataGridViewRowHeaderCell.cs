/*
 * Subclasses DataGridViewRowHeaderCell; its constructor calls InitializeOpaque after the base row
 * header cell is initialized.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewRowHeaderCell : System.Windows.Forms.DataGridViewRowHeaderCell
    {
        public DataGridViewRowHeaderCell()
        {
            InitializeOpaque();
        }
    }
}
