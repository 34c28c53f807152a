/*
 * Derives from the WinForms RadioButton under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class RadioButton : global::System.Windows.Forms.RadioButton
    {
        public RadioButton() : base()
        {
        }
    }
}
