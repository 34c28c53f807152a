/*
 * Derives from the Windows Forms ToolStripSystemRenderer and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripSystemRenderer : global::System.Windows.Forms.ToolStripSystemRenderer
{
}
