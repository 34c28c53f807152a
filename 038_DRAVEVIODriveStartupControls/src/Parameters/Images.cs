/*
 * Image-list positions that tree nodes assign to ImageIndex and SelectedImageIndex to choose their
 * icon.
 */
namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public class Images
    {
        internal const int Drive = 0;
        internal const int Folder = 1;
        /// <summary>
        /// GroupTreeNode shows this for any state other than Browsed.
        /// </summary>
        internal const int FolderDisabled = 2;
        internal const int Parameter = 3;
    }
}
