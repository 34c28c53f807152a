/*
 * Derives from the Windows Forms ToolStripSeparator and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripSeparator : global::System.Windows.Forms.ToolStripSeparator
{
}
