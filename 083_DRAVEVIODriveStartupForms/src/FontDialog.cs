/*
 * Subclasses the Windows Forms FontDialog, running InitializeOpaque for each new dialog.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class FontDialog : System.Windows.Forms.FontDialog
    {
        public FontDialog()
        {
            InitializeOpaque();
        }
    }
}
