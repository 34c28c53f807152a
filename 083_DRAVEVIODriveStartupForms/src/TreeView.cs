/*
 * Tree control that starts with its own empty image list.
 */
using System.Windows.Forms;
namespace DRAVEVIO.DriveStartup.Forms
{
    public class TreeView : System.Windows.Forms.TreeView
    {
        public TreeView() : base()
        {
            ImageList = new ImageList();
        }
    }
}
