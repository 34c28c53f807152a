/*
 * Derives from the WinForms NativeWindow under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class NativeWindow : global::System.Windows.Forms.NativeWindow
    {
        public NativeWindow() : base()
        {
        }
    }
}
