/*
 * Derives from the WinForms PrintPreviewControl under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class PrintPreviewControl : global::System.Windows.Forms.PrintPreviewControl
    {
        public PrintPreviewControl() : base()
        {
        }
    }
}
