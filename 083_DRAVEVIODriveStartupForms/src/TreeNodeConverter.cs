/*
 * Derives from the Windows Forms TreeNodeConverter and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class TreeNodeConverter : global::System.Windows.Forms.TreeNodeConverter
{
}
