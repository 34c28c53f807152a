/*
 * Derives from the WinForms MainMenu under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class MainMenu : global::System.Windows.Forms.MainMenu
    {
        public MainMenu() : base()
        {
        }
    }
}
