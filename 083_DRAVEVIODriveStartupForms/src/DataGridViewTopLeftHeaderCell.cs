/*
 * Subclasses DataGridViewTopLeftHeaderCell, the grid's corner header cell; its constructor runs
 * InitializeOpaque after base initialization.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewTopLeftHeaderCell : System.Windows.Forms.DataGridViewTopLeftHeaderCell
    {
        public DataGridViewTopLeftHeaderCell()
        {
            InitializeOpaque();
        }
    }
}
