/*
 * Derives from the WinForms ProgressBar under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ProgressBar : global::System.Windows.Forms.ProgressBar
    {
        public ProgressBar() : base()
        {
        }
    }
}
