/*
 * Subclasses the Windows Forms DataGridViewElement and calls InitializeOpaque whenever one is
 * created.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewElement : System.Windows.Forms.DataGridViewElement
    {
        public DataGridViewElement()
        {
            InitializeOpaque();
        }
    }
}
