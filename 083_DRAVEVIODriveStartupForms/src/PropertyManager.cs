/*
 * Derives from the WinForms PropertyManager under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class PropertyManager : global::System.Windows.Forms.PropertyManager
    {
        public PropertyManager() : base()
        {
        }
    }
}
