/*
 * Derives from the Windows Forms ToolStripSplitButton and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripSplitButton : global::System.Windows.Forms.ToolStripSplitButton
{
}
