/*
 * Subclasses DataGridViewTextBoxEditingControl; its constructor calls InitializeOpaque once the
 * base editing control is set up.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewTextBoxEditingControl : System.Windows.Forms.DataGridViewTextBoxEditingControl
    {
        public DataGridViewTextBoxEditingControl()
        {
            InitializeOpaque();
        }
    }
}
