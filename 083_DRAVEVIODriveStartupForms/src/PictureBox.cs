/*
 * Derives from the WinForms PictureBox without changing behaviour; its designer toolbox icon comes
 * from an embedded bitmap resource.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    [ToolboxBitmap(typeof(global::DRAVEVIO.DriveStartup.Forms.PictureBox), "Resources.DRAVEVIO.DriveStartup.Forms.PictureBox.bmp")]
    public class PictureBox : global::System.Windows.Forms.PictureBox
    {
        public PictureBox() : base()
        {
        }
    }
}
