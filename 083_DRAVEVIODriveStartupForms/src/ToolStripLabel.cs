/*
 * Derives from the Windows Forms ToolStripLabel and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripLabel : global::System.Windows.Forms.ToolStripLabel
{
}
