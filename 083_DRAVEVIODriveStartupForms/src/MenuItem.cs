/*
 * Derives from the WinForms MenuItem under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class MenuItem : global::System.Windows.Forms.MenuItem
    {
        public MenuItem() : base()
        {
        }
    }
}
