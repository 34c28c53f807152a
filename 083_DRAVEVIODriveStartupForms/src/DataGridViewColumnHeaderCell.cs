/*
 * Header cell subclass of the Windows Forms DataGridViewColumnHeaderCell; construction runs
 * InitializeOpaque after the base constructor has finished.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewColumnHeaderCell : System.Windows.Forms.DataGridViewColumnHeaderCell
    {
        public DataGridViewColumnHeaderCell()
        {
            InitializeOpaque();
        }
    }
}
