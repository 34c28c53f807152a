/*
 * Derives from the Windows Forms ToolStripTextBox and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripTextBox : global::System.Windows.Forms.ToolStripTextBox
{
}
