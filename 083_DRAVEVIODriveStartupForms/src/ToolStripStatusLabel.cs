/*
 * Derives from the Windows Forms ToolStripStatusLabel and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripStatusLabel : global::System.Windows.Forms.ToolStripStatusLabel
{
}
