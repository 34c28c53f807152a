/*
 * Derives from the Windows Forms VScrollBar and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class VScrollBar : global::System.Windows.Forms.VScrollBar
{
}
