/*
 * Derives from the WinForms NumericUpDown under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class NumericUpDown : global::System.Windows.Forms.NumericUpDown
    {
        public NumericUpDown() : base()
        {
        }
    }
}
