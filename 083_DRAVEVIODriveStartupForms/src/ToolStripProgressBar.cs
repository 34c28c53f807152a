/*
 * Derives from the Windows Forms ToolStripProgressBar and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripProgressBar : global::System.Windows.Forms.ToolStripProgressBar
{
}
