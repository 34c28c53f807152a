/*
 * Derives from the Windows Forms TreeViewImageIndexConverter and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class TreeViewImageIndexConverter : global::System.Windows.Forms.TreeViewImageIndexConverter
{
}
