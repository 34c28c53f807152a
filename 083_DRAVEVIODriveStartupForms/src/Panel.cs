/*
 * Subclasses the WinForms panel so a mouse press asks for keyboard focus; designers list it under
 * the display name "Separator".
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Forms
{
    [ToolboxBitmap(typeof(global::DRAVEVIO.DriveStartup.Forms.Panel), "Resources.DRAVEVIO.DriveStartup.Forms.Panel.bmp")]
    [DisplayName("Separator")]
    [AlwaysEnabled]
    public class Panel : global::System.Windows.Forms.Panel
    {
        protected override void OnMouseDown(global::System.Windows.Forms.MouseEventArgs e)
        {
            // Focus is requested before the base call, so MouseDown handlers run after the focus
            // request.
            Focus();
            base.OnMouseDown(e);
        }

        public Panel() : base()
        {
        }
    }
}
