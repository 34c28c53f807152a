/*
 * Derives from the WinForms ListView under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ListView : global::System.Windows.Forms.ListView
    {
        public ListView() : base()
        {
        }
    }
}
