/*
 * Subclasses the Windows Forms DataGridViewImageColumn and runs InitializeOpaque during each
 * construction.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewImageColumn : System.Windows.Forms.DataGridViewImageColumn
    {
        public DataGridViewImageColumn()
        {
            InitializeOpaque();
        }
    }
}
