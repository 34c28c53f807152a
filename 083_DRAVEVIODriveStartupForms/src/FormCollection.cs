/*
 * Subclasses the Windows Forms FormCollection and runs InitializeOpaque in its constructor.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class FormCollection : System.Windows.Forms.FormCollection
    {
        public FormCollection()
        {
            InitializeOpaque();
        }
    }
}
