/*
 * Subclasses the Windows Forms DomainUpDown, calling InitializeOpaque from its constructor.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class DomainUpDown : System.Windows.Forms.DomainUpDown
    {
        public DomainUpDown()
        {
            InitializeOpaque();
        }
    }
}
