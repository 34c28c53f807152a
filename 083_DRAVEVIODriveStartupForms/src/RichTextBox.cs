/*
 * Derives from the WinForms RichTextBox under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class RichTextBox : global::System.Windows.Forms.RichTextBox
    {
        public RichTextBox() : base()
        {
        }
    }
}
