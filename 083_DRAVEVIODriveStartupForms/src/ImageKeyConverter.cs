/*
 * Derives from the WinForms ImageKeyConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ImageKeyConverter : global::System.Windows.Forms.ImageKeyConverter
    {
        public ImageKeyConverter() : base()
        {
        }
    }
}
