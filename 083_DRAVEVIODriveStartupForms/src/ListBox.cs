/*
 * Derives from the WinForms ListBox under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ListBox : global::System.Windows.Forms.ListBox
    {
        public ListBox() : base()
        {
        }
    }
}
