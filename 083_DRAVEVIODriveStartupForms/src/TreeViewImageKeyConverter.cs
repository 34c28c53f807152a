/*
 * Derives from the Windows Forms TreeViewImageKeyConverter and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class TreeViewImageKeyConverter : global::System.Windows.Forms.TreeViewImageKeyConverter
{
}
