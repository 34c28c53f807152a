/*
 * Derives from the WinForms OpacityConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class OpacityConverter : global::System.Windows.Forms.OpacityConverter
    {
        public OpacityConverter() : base()
        {
        }
    }
}
