/*
 * Derives from the WinForms MaskedTextBox under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class MaskedTextBox : global::System.Windows.Forms.MaskedTextBox
    {
        public MaskedTextBox() : base()
        {
        }
    }
}
