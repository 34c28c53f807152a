/*
 * Derives from the WinForms ListViewItemConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ListViewItemConverter : global::System.Windows.Forms.ListViewItemConverter
    {
        public ListViewItemConverter() : base()
        {
        }
    }
}
