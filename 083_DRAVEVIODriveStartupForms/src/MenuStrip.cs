/*
 * Derives from the WinForms MenuStrip under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class MenuStrip : global::System.Windows.Forms.MenuStrip
    {
        public MenuStrip() : base()
        {
        }
    }
}
