/*
 * Derives from the WinForms LinkLabel under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class LinkLabel : global::System.Windows.Forms.LinkLabel
    {
        public LinkLabel() : base()
        {
        }
    }
}
