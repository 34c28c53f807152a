/*
 * Derives from the WinForms OSFeature under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class OSFeature : global::System.Windows.Forms.OSFeature
    {
        public OSFeature() : base()
        {
        }
    }
}
