/*
 * Subclasses the Windows Forms DataGridViewComboBoxColumn, running InitializeOpaque on each
 * construction.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewComboBoxColumn : System.Windows.Forms.DataGridViewComboBoxColumn
    {
        public DataGridViewComboBoxColumn()
        {
            InitializeOpaque();
        }
    }
}
