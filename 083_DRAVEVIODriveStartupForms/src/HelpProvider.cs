/*
 * Subclasses the Windows Forms HelpProvider and runs InitializeOpaque whenever one is created.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class HelpProvider : System.Windows.Forms.HelpProvider
    {
        public HelpProvider()
        {
            InitializeOpaque();
        }
    }
}
