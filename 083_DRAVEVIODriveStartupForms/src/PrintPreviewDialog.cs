/*
 * Derives from the WinForms PrintPreviewDialog under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class PrintPreviewDialog : global::System.Windows.Forms.PrintPreviewDialog
    {
        public PrintPreviewDialog() : base()
        {
        }
    }
}
