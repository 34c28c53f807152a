/*
 * Derives from the WinForms PaddingConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class PaddingConverter : global::System.Windows.Forms.PaddingConverter
    {
        public PaddingConverter() : base()
        {
        }
    }
}
