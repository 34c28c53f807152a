/*
 * Subclasses DataGridViewImageCell, chaining explicitly to the parameterless base constructor
 * before InitializeOpaque runs.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DataGridViewImageCell : System.Windows.Forms.DataGridViewImageCell
    {
        public DataGridViewImageCell(): base()
        {
            InitializeOpaque();
        }
    }
}
