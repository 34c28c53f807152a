/*
 * Derives from the Windows Forms DataGridViewColumn and runs InitializeOpaque each time one is
 * constructed.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewColumn : System.Windows.Forms.DataGridViewColumn
    {
        public DataGridViewColumn()
        {
            InitializeOpaque();
        }
    }
}
