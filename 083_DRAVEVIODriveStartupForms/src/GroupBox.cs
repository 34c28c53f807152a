/*
 * Subclasses GroupBox and runs InitializeOpaque on construction. Its ToolboxBitmap attribute makes
 * the designer toolbox show the named embedded bitmap.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    [ToolboxBitmap(typeof(GroupBox), "Resources.DRAVEVIO.DriveStartup.Forms.GroupBox.bmp")]
    public partial class GroupBox : System.Windows.Forms.GroupBox
    {
        public GroupBox()
        {
            InitializeOpaque();
        }
    }
}
