/*
 * Derives from the Windows Forms ToolStripPanel and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripPanel : global::System.Windows.Forms.ToolStripPanel
{
}
