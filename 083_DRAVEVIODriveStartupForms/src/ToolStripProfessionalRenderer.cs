/*
 * Derives from the Windows Forms ToolStripProfessionalRenderer and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class ToolStripProfessionalRenderer : global::System.Windows.Forms.ToolStripProfessionalRenderer
{
}
