/*
 * Derives from the Windows Forms ToolStripMenuItem and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripMenuItem : global::System.Windows.Forms.ToolStripMenuItem
{
}
