/*
 * Subclasses DataGridViewHeaderCell; InitializeOpaque runs in the constructor, after the base
 * header cell is set up.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewHeaderCell : System.Windows.Forms.DataGridViewHeaderCell
    {
        public DataGridViewHeaderCell()
        {
            InitializeOpaque();
        }
    }
}
