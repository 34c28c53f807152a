/*
 * Derives from the WinForms LinkConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class LinkConverter : global::System.Windows.Forms.LinkConverter
    {
        public LinkConverter() : base()
        {
        }
    }
}
