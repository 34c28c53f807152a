/*
 * Derives from the WinForms KeysConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class KeysConverter : global::System.Windows.Forms.KeysConverter
    {
        public KeysConverter() : base()
        {
        }
    }
}
