/*
 * Editing-control subclass of DataGridViewComboBoxEditingControl; its constructor runs
 * InitializeOpaque once the base control is initialized.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewComboBoxEditingControl : System.Windows.Forms.DataGridViewComboBoxEditingControl
    {
        public DataGridViewComboBoxEditingControl()
        {
            InitializeOpaque();
        }
    }
}
