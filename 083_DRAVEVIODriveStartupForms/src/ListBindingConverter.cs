/*
 * Derives from the WinForms ListBindingConverter under this namespace, adding no behaviour.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
    public class ListBindingConverter : global::System.Windows.Forms.ListBindingConverter
    {
        public ListBindingConverter() : base()
        {
        }
    }
}
